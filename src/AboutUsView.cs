/*
 * Shows a localized about page. Each time it opens, it restyles every configured label for the
 * current language and posts the system setup request. When the reply arrives, it fills the
 * content text with the body written in that language. Open ignores its argument, so every opening
 * sends a new request.
 */
using UnityEngine;
using UnityEngine.UI;

public class AboutUsView : View
{
    [SerializeField]
    private Text content;
    [SerializeField]
    private Button returnBtn;
    [SerializeField]
    private TextExtra[] texts;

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
            // fonts is indexed by CurrentLanguage, so it needs an entry for every language value.
            // Each TextExtra's fontSize array needs the same.
            texts[i].text.font = fonts[LanguageSettings.CurrentLanguage];
            // The label's GameObject name is the lookup key for its localized string, so renaming
            // the object in the scene changes which text it shows.
            texts[i].text.text = LanguageSettings.GetText(texts[i].text.name);
            texts[i].text.fontSize = texts[i].fontSize[LanguageSettings.CurrentLanguage];
        }
        content.font = fonts[LanguageSettings.CurrentLanguage];
        // The body is whatever PostDataHelper.SystemSetUpInfo holds right now, so
        // GenerateSetUpInfo must have run before the view opens. The reply arrives later through
        // ResponseCallback.
        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.SystemSetUpInfo, UrlHelper.SystemSetUpInfo, ResponseCallback));
    }

    protected override void GoBack()
    {
        CloseView();
    }

    private void ClickReturnBtn()
    {
        GoBack();
    }

    private void ResponseCallback(string str)
    {
        var response = JsonHelper.ParseMsg<RecSystemSetupInfo>(str);
        // Only the Success code updates the text. Any other code leaves the previous content as it
        // was. So does a language value outside the three cases.
        if (response.Message == MsgHelper.Success)
        {
            switch (LanguageSettings.CurrentLanguage)
            {
                case (int)EnumLanguage.JianTi:
                    content.text = response.Data.Content;
                    break;
                case (int)EnumLanguage.English:
                    content.text = response.Data.YContent;
                    break;
                case (int)EnumLanguage.FanTi:
                    content.text = response.Data.FContent;
                    break;
            }
        }
    }
}
