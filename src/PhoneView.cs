/*
 * Shows the official contact number: on each open it fetches the number, fills a localized
 * template with it and keeps the bare number for dialing. Confirm dials through AndroidManager and
 * cancel closes the view.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 拨打电话
/// </summary>
public class PhoneView : View
{
    [SerializeField]
    private Button confirmBtn;  // 确认按钮

    [SerializeField]
    private Button cancelBtn;   // 取消按钮

    /// <summary>
    /// This field is serialized, so ClickConfirmBtn dials the inspector value until a successful
    /// reply overwrites it.
    /// </summary>
    [SerializeField]
    private string phoneNumber; // 手机号

    [SerializeField]
    private TextExtra[] texts;  // 需要进行多语言改变的文本

    [SerializeField]
    private TextExtra phone;    // 可替换的电话号码

    protected override void Awake()
    {
        base.Awake();
        confirmBtn.onClick.AddListener(ClickConfirmBtn);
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
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].text.font = fonts[LanguageSettings.CurrentLanguage];
            texts[i].text.text = LanguageSettings.GetText(texts[i].text.name);
            texts[i].text.fontSize = texts[i].fontSize[LanguageSettings.CurrentLanguage];
        }

        // Only the font is set now; the phone text and its size wait for the reply and keep their
        // earlier values until then.
        phone.text.font = fonts[LanguageSettings.CurrentLanguage];

        // This overload takes only a URL, with no post data.
        StartCoroutine(HttpHelper.SendRequest(UrlHelper.OfficialPhone, ResponseCallback));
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
    /// 点击确认按钮
    /// </summary>
    private void ClickConfirmBtn()
    {
        // Passes the bare number that the response callback stored.
        AndroidManager.Instance.CallPhone(phoneNumber);  // 拨打电话
    }

    /// <summary>
    /// 点击取消按钮
    /// </summary>
    private void ClickCancelBtn()
    {
        GoBack();   // 返回
    }

    /// <summary>
    /// 服务器请求响应回调
    /// </summary>
    /// <param name="msg">服务器返回数据</param>
    private void ResponseCallback(string msg)
    {
        RecOfficialPhone rec = JsonHelper.ParseMsg<RecOfficialPhone>(msg);  // 解析数据
        // A reply with Flag false changes nothing.
        if (rec.Flag == true)   // 请求状态为true
        {
            phoneNumber = rec.Data.Phone;
            // The localized string for this Text's name is used as a string.Format template, with
            // the number as argument 0.
            phone.text.text = string.Format(LanguageSettings.GetText(phone.text.name), rec.Data.Phone);
            phone.text.fontSize = phone.fontSize[LanguageSettings.CurrentLanguage];
        }
    }
}
