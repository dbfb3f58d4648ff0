/*
 * Shows one text document fetched from the server in the current language, with a return button
 * that pops the view stack. Each Open reloads the localized labels and resends the request staged
 * in PostDataHelper.SystemSetUpInfo. RecData fills the content when the reply succeeds.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class ServiceView : View
{
    [SerializeField] private Text content;                  // 内容 文本
    [SerializeField] private Button returnBtn;              // 返回按钮
    [SerializeField] private TextExtra[] texts;             // 多语言文本

    protected override void Awake()
    {
        base.Awake();
        returnBtn.onClick.AddListener(ClickReturnBtn);
    }

    protected override void Open(bool isRefresh = true)
    {
        gameObject.SetActive(true);
        // Ignores isRefresh, so even a return to this view through the stack refetches the
        // content.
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
        content.font = fonts[LanguageSettings.CurrentLanguage];
        // The request body is staged by the caller, such as RegisterView's service button, before
        // the view opens.
        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.SystemSetUpInfo, UrlHelper.SystemSetUpInfo, RecData));
    }

    protected override void GoBack()
    {
        CloseView();
    }

    // 点击返回按钮
    private void ClickReturnBtn()
    {
        GoBack();
    }

    private void RecData(string str)
    {
        RecSystemSetupInfo recSuccess = JsonHelper.ParseMsg<RecSystemSetupInfo>(str);
        if (recSuccess.Message == MsgHelper.Success)
        {
            // A failed reply, or a language without a case, leaves the previous content text as it
            // was.
            switch (LanguageSettings.CurrentLanguage)
            {
                case (int)EnumLanguage.JianTi:
                    content.text = recSuccess.Data.Content;
                    break;
                case (int)EnumLanguage.English:
                    content.text = recSuccess.Data.YContent;
                    break;
                case (int)EnumLanguage.FanTi:
                    content.text = recSuccess.Data.FContent;
                    break;
            }
        }
    }
} // class ServiceView
