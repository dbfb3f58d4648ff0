/*
 * Shows server-provided text in the current language. Refresh sets the content font, then posts
 * the current PostDataHelper.SystemSetUpInfo. RecData fills the content only when the reply's
 * Message equals MsgHelper.Success.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 规定设置
/// </summary>
public class PolicyView : View
{
    [SerializeField]
    private Text content;   // 内容

    [SerializeField]
    private Button returnBtn;  // 返回按钮

    [SerializeField]
    private TextExtra[] texts;  // 需要进行多语言改变的文本

    protected override void Awake()
    {
        base.Awake();
        returnBtn.onClick.AddListener(ClickReturnBtn);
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
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].text.font = fonts[LanguageSettings.CurrentLanguage];
            texts[i].text.text = LanguageSettings.GetText(texts[i].text.name);
            texts[i].text.fontSize = texts[i].fontSize[LanguageSettings.CurrentLanguage];
        }

        // The font is set before the request, so the reply's text renders in the current
        // language's font.
        content.font = fonts[LanguageSettings.CurrentLanguage];

        // The posted data is whatever PostDataHelper.SystemSetUpInfo holds at this moment; this
        // view does not build it.
        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.SystemSetUpInfo, UrlHelper.SystemSetUpInfo, RecData)); // 向服务器请求设置信息
    }

    protected override void GoBack()
    {
        CloseView();    // 返回
    }

    /// <summary>
    /// 点击返回按钮
    /// </summary>
    private void ClickReturnBtn()
    {
        GoBack();   // 返回
    }

    /// <summary>
    /// 请求返回数据
    /// </summary>
    /// <param name="str"></param>
    private void RecData(string str)
    {
        RecSystemSetupInfo rec = JsonHelper.ParseMsg<RecSystemSetupInfo>(str); //解析服务器返回数据
        // Any other Message leaves the content from the previous open in place.
        if (rec.Message == MsgHelper.Success)    //判断是否成功
        {
            // Languages 0, 1 and 2 show Content, YContent and FContent. Other values leave the
            // text unchanged.
            switch (LanguageSettings.CurrentLanguage)
            {
                case (int)EnumLanguage.JianTi:
                    content.text = rec.Data.Content;    // 显示数据
                    break;
                case (int)EnumLanguage.English:
                    content.text = rec.Data.YContent;    // 显示数据
                    break;
                case (int)EnumLanguage.FanTi:
                    content.text = rec.Data.FContent;    // 显示数据
                    break;
            }
        }
    }
}
