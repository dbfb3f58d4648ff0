/*
 * Shows one message whose title, system title and content are read from MessageCache, so the cache
 * must be filled before this view opens. Order messages hide the system title line; system
 * messages show it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageDetailView : View
{
    [SerializeField]
    private Button returnBtn;
    [SerializeField]
    private Text title;
    [SerializeField]
    private Text systemTitle;
    [SerializeField]
    private Text content;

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
            texts[i].text.font = fonts[LanguageSettings.CurrentLanguage];
            texts[i].text.text = LanguageSettings.GetText(texts[i].text.name);
            texts[i].text.fontSize = texts[i].fontSize[LanguageSettings.CurrentLanguage];
        }

        // The message title is set in the current language's font.
        title.font = fonts[LanguageSettings.CurrentLanguage];
        title.text = MessageCache.Title;

        //订单消息
        if (MessageCache.IsOrderMessage)
        {
            // Order messages have no system title, so that line is hidden and only the content is
            // filled.
            systemTitle.gameObject.SetActive(false);

            content.font = fonts[LanguageSettings.CurrentLanguage];
            content.text = MessageCache.Content;
        }
        else  //系统消息
        {
            // The system title is turned on again here because the same view may have hidden it
            // for an earlier order message.
            systemTitle.gameObject.SetActive(true);
            systemTitle.font = fonts[LanguageSettings.CurrentLanguage];
            systemTitle.text = MessageCache.SystemTitle;

            content.font = fonts[LanguageSettings.CurrentLanguage];
            content.text = MessageCache.Content;
        }
    }

    protected override void GoBack()
    {
        CloseView();
    }

    private void ClickReturnBtn()
    {
        GoBack();
    }
}
