/*
 * Panel that shares a web page to either a chat session or the timeline scene. Each share button
 * first downloads a thumbnail in a coroutine. Only the download callback passes the bytes to the
 * share call and then closes the panel, while cancel closes it directly. Opening the panel
 * re-applies the current language's font, text and size to every listed label.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WXShareView : View
{
    [SerializeField]
    private Button sessionBtn;
    [SerializeField]
    private Button timelineBtn;
    [SerializeField]
    private Button cancelBtn;
    [SerializeField]
    private TextExtra[] texts;                  // 文本类

    protected override void Awake()
    {
        base.Awake();
        sessionBtn.onClick.AddListener(ClickSessionBtn);
        timelineBtn.onClick.AddListener(ClickTimelineBtn);
        cancelBtn.onClick.AddListener(ClickCancelBtn);
    }

    protected override void Open(bool isRefresh = true)
    {
        gameObject.SetActive(true);
        Refresh();
    }

    protected override void Close()
    {
        gameObject.SetActive(false);
    }

    protected override void Refresh()
    {
        // 切换字体和文本
        for (int i = 0; i < texts.Length; i++)
        {
            // 设置字体
            texts[i].text.font = fonts[LanguageSettings.CurrentLanguage];
            // 设置文本
            texts[i].text.text = LanguageSettings.GetText(texts[i].text.name);
            // 设置字号
            texts[i].text.fontSize = texts[i].fontSize[LanguageSettings.CurrentLanguage];
        }
        // Moving the panel to the end of its parent's children draws it above the sibling views.
        transform.SetAsLastSibling();
    }

    protected override void GoBack()
    {
        Close();
    }

    private void ClickSessionBtn()
    {
        // The share waits for the download to finish, so the panel stays open until then.
        StartCoroutine(HttpHelper.GetTexture(UrlHelper.TouXiang_04, ShareSession));
    }

    private void ClickTimelineBtn()
    {
        StartCoroutine(HttpHelper.GetTexture(UrlHelper.TouXiang_04, ShareTimeline));
    }

    private void ClickCancelBtn()
    {
        GoBack();
    }

    private void ShareSession(byte[] thumb)
    {
        WXManager.Instance.ShareWebPage(WXScene.WXSceneSession, UrlHelper.WXShareWebPage, "学懂汉字精品课程", "学懂汉字,爱上学中文", thumb);
        GoBack();
    }

    private void ShareTimeline(byte[] thumb)
    {
        WXManager.Instance.ShareWebPage(WXScene.WXSceneTimeline, UrlHelper.WXShareWebPage, "学懂汉字精品课程", "学懂汉字,爱上学中文", thumb);
        GoBack();
    }
}
