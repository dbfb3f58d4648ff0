/*
 * Dialog asking the user to log in, opened outside the view stack by HomeView when no UserID is
 * set. Return only closes it; the login button closes it and then pushes the Login view.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginPromptView : View
{
    [SerializeField]
    private Button returnBtn;
    [SerializeField] 
    private Button goLoginBtn;
    [SerializeField]
    private TextExtra[] texts;

    protected override void Awake()
    {
        base.Awake();

        returnBtn.onClick.AddListener(ClickReturnBtn);
        goLoginBtn.onClick.AddListener(ClickGoLoginBtn);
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

        //放在前面，避免当前界面被其它界面遮挡
        transform.SetAsLastSibling();
    }

    protected override void GoBack()
    {
        CloseView();
    }
    
    private void ClickReturnBtn()
    {
        // Closed by its index, matching how it was opened without the stack.
        CloseViewNoStack(ViewIndex.LoginPrompt);
    }

    private void ClickGoLoginBtn()
    {
        // The prompt is closed before the Login view opens, so the prompt is not left on top of
        // it.
        CloseViewNoStack(ViewIndex.LoginPrompt);
        OpenViewInStack(ViewIndex.Login);
    }
}
