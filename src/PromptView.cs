/*
 * Shows a message box: each open re-reads PromptHelper.Msg into the prompt text with the current
 * language's font, and confirm closes it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 提示消息
/// </summary>
public class PromptView : View
{
    [SerializeField]
    private Button confirmBtn;  // 确认按钮

    [SerializeField]
    private Text prompt;    // 提示文本

    [SerializeField]
    private TextExtra[] texts;  // 需要进行多语言改变的文本

    protected override void Awake()
    {
        base.Awake();
        confirmBtn.onClick.AddListener(ClickConfirmBtn);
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
        // Static labels are relocalized on each open, keyed by their Text names.
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].text.font = fonts[LanguageSettings.CurrentLanguage];
            texts[i].text.text = LanguageSettings.GetText(texts[i].text.name);
            texts[i].text.fontSize = texts[i].fontSize[LanguageSettings.CurrentLanguage];
        }

        prompt.font = fonts[LanguageSettings.CurrentLanguage];
        // The message is read only here, so a later change to PromptHelper.Msg shows up only on
        // the next open.
        prompt.text = PromptHelper.Msg;     // 预设提示消息为传递消息
    }

    protected override void GoBack()
    {
        CloseView();    // 返回
    }

    /// <summary>
    /// 点击确认按钮
    /// </summary>
    private void ClickConfirmBtn()
    {
        GoBack();   // 返回
    }
}
