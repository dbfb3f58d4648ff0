/*
 * Shows pages in a full-screen UniWebView and routes the page's messages to payment or to closing.
 * ShowWeb reuses one holder GameObject, adds a UniWebView component, subscribes four events and
 * stores the close callback. CloseWeb, or a close request from the view, hides and destroys the
 * component, runs the callback and sets landscape. MiniGameRunStart, HideWebView and Alpha act on
 * the current webView and need ShowWeb to have run first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WebControl : MonoBehaviour
{
    private GameObject webObj;
    private UniWebView webView;

    private Action closedCallback;

    public void ShowWeb(string url, Action closed = null, bool isPortrait = false)
    {
        Debug.Log("url : " + url);
        if (webObj == null)
        {
            webObj = new GameObject("UniWebView");
        }

        // A new component is added on each call, and webView keeps only the newest one.
        webView = webObj.AddComponent<UniWebView>();

        if (isPortrait)
        {
            // Portrait is set only on request here; both close paths set Landscape.
            Screen.orientation = ScreenOrientation.Portrait;
        }
        webView.SetShowSpinnerWhileLoading(false);
        webView.Frame = new Rect(0, 0, Screen.width, Screen.height);
        webView.Load(url);
        webView.Show();
        webView.OnMessageReceived += OnMessageReceived;
        webView.OnPageErrorReceived += OnPageErrorReceived;
        webView.OnShouldClose += OnShouldClose;
        webView.OnOrientationChanged += OnOrientationChanged;

        // Invoked by whichever close path runs, after the component is destroyed.
        closedCallback = closed;
    }

    public void CloseWeb()
    {
        if (webView != null)
        {
            webView.Hide();
            webView.OnMessageReceived -= OnMessageReceived;
            webView.OnShouldClose -= OnShouldClose;
            webView.CleanCache();
            GameObject.Destroy(webView);
            webView = null;
            if (closedCallback != null)
            {
                closedCallback();
            }
            Screen.orientation = ScreenOrientation.Landscape;
        }
    }

    public void MiniGameRunStart()
    {
        // Moves the view back on-screen, undoing HideWebView, before calling the page's
        // RunStart().
        webView.Frame = new Rect(0, 0, Screen.width, Screen.height);
        webView.EvaluateJavaScript("RunStart();", null);
    }

    public void HideWebView()
    {
        // Moves the view off the left edge with one pixel column still on screen; for example, a
        // width of 1920 gives x = -1919.
        webView.Frame = new Rect(-Screen.width + 1, 0, Screen.width, Screen.height);
    }

    public float Alpha
    {
        get
        {
            return webView.Alpha;
        }
        set
        {
            webView.Alpha = value;
        }
    }

    void OnPageFinished(UniWebView webView, int statusCode, string url)
    {
    }

    void OnMessageReceived(UniWebView webView, UniWebViewMessage message)
    {
        // The message path picks the action: webCallU3d pays through PayManager and WXPay through
        // WXManager.WechatPay, both using the orderRecId and paytype args, while close runs
        // CloseWeb.
        switch (message.Path)
        {
            case "webCallU3d":
                PayManager.Instance.Pay(message.Args["orderRecId"], message.Args["paytype"]);
                break;
            case "WXPay":
                WXManager.Instance.WechatPay(message.Args["orderRecId"], message.Args["paytype"]);
                break;
            case "close":
                CloseWeb();
                break;
        }
    }

    void OnPageErrorReceived(UniWebView webView, int errorCode, string errorMessage)
    {
        Debug.Log("PageErrorReceived!!!");
    }

    bool OnShouldClose(UniWebView webView)
    {
        // Same cleanup as CloseWeb but unsubscribes all four handlers; returning true lets the
        // view close.
        webView.Hide();
        webView.OnMessageReceived -= OnMessageReceived;
        webView.OnPageErrorReceived -= OnPageErrorReceived;
        webView.OnShouldClose -= OnShouldClose;
        webView.OnOrientationChanged -= OnOrientationChanged;
        webView.CleanCache();
        GameObject.Destroy(webView);
        this.webView = null;
        if (closedCallback != null)
        {
            closedCallback();
        }
        Screen.orientation = ScreenOrientation.Landscape;
        return true;
    }

    void OnOrientationChanged(UniWebView webView, ScreenOrientation orientation)
    {
        // Refits the frame to the screen size after rotation.
        webView.Frame = new Rect(0, 0, Screen.width, Screen.height);
    }
}
