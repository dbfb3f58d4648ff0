/*
 * Resets a forgotten password by phone. The SMS button checks the phone field locally, then asks
 * the server to send a code for the "findpwd" purpose. The confirm button checks that the new
 * password is filled and matches the confirmation, then sends the phone, the password and the code
 * together. Server replies are matched by message text and mapped to localized prompts, shown for
 * two seconds in one shared box. On success the view closes and a fade prompt opens.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 设置新密码
/// </summary>
public class PasswordView : View
{
    [SerializeField]
    private Button returnBtn;   // 返回按钮

    [SerializeField]
    private Button smsBtn;  // 获取短信按钮

    [SerializeField]
    private InputField phoneInput;  // 手机号输入框

    [SerializeField]
    private InputField smsInput;    // 验证码输入框

    [SerializeField]
    private InputField passwordInput;   // 密码输入框

    [SerializeField]
    private InputField confirmPasswordInput;    // 确认密码输入框

    [SerializeField]
    private Button confirmBtn;  // 确认按钮

    [SerializeField]
    private GameObject curPrompt;   // 当前提示框

    [SerializeField]
    private Text promptText;    // 提示文本

    [SerializeField]
    private TextExtra[] texts;  // 需要进行多语言改变的文本

    protected override void Awake()
    {
        base.Awake();
        returnBtn.onClick.AddListener(ClickReturnBtn);
        smsBtn.onClick.AddListener(ClickSMSBtn);
        confirmBtn.onClick.AddListener(ClickConfirmBtn);
    }

    protected override void Open(bool isRefresh = true)
    {
        gameObject.SetActive(true);
        // Only this view honors isRefresh: opening with false keeps the typed fields and the
        // prompt as they were.
        if (isRefresh)
        {
            Refresh();
        }
    }

    protected override void Close()
    {
        gameObject.SetActive(false);
    }

    protected override void Refresh()
    {
        // Sets the per-language font, the text keyed by each Text's name and the per-language
        // size.
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].text.font = fonts[LanguageSettings.CurrentLanguage];
            texts[i].text.text = LanguageSettings.GetText(texts[i].text.name);
            texts[i].text.fontSize = texts[i].fontSize[LanguageSettings.CurrentLanguage];
        }

        CloseAllPrompts();
        // Clearing all four fields means every refreshed open starts a new attempt.
        phoneInput.text = string.Empty;
        smsInput.text = string.Empty;
        passwordInput.text = string.Empty;
        confirmPasswordInput.text = string.Empty;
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
    /// 点击获取短信按钮
    /// </summary>
    private void ClickSMSBtn()
    {
        // An empty phone stops here with prompt 2102; a non-empty one goes on to the
        // RegexHelper.MobileNumber pattern check.
        if (phoneInput.text == string.Empty)    // 判断手机号是否为空
        {
            StartCoroutine(ShowPrompt("2102"));    // 显示提示
            return;
        }

        if (Regex.IsMatch(phoneInput.text, RegexHelper.MobileNumber))    // 匹配手机格式
        {
            // 向服务器发送获取短信请求
            PostDataHelper.GenerateGetyzm(phoneInput.text, "findpwd");
            // The request sends PostDataHelper.Getyzm, which GenerateGetyzm has just filled, so
            // these two calls must stay in this order.
            StartCoroutine(HttpHelper.SendRequest(PostDataHelper.Getyzm, UrlHelper.Getyzm, SmsResponseCallback));
        }
        else
        {
            StartCoroutine(ShowPrompt("2107"));     // 显示提示
        }
    }

    /// <summary>
    /// 点击确认按钮
    /// </summary>
    private void ClickConfirmBtn()
    {
        // Only the passwords are checked here; an empty code is reported by the server as
        // MsgHelper.VeriCodeIsEmpty and handled in ResponseCallback.
        if (passwordInput.text == string.Empty)     // 检查密码框是否为空
        {
            StartCoroutine(ShowPrompt("1801"));    // 显示提示
        }
        else if (passwordInput.text != confirmPasswordInput.text)     // 确认密码是否一致
        {
            StartCoroutine(ShowPrompt("2110"));    // 显示提示
        }
        else
        {
            // 向服务器发送重置新密码请求
            PostDataHelper.GenerateFindPwd(phoneInput.text, passwordInput.text, smsInput.text);
            StartCoroutine(HttpHelper.SendRequest(PostDataHelper.FindPwd, UrlHelper.ResetNewPwd, ResponseCallback));
            
        }
    }

    /// <summary>
    /// 显示提示
    /// </summary>
    /// <param name="textId"></param>
    /// <returns></returns>
    private IEnumerator ShowPrompt(string textId)
    {
        curPrompt.SetActive(true);
        promptText.font = fonts[LanguageSettings.CurrentLanguage];
        promptText.text = LanguageSettings.GetText(textId);

        // WaitForSeconds follows Time.timeScale, so the box hides after two seconds of scaled
        // time.
        yield return new WaitForSeconds(2f);
        curPrompt.SetActive(false);
    }

    /// <summary>
    /// 关闭所有提示
    /// </summary>
    private void CloseAllPrompts()
    {
        curPrompt.SetActive(false);
    }

    /// <summary>
    /// 服务器获取短信请求响应回调
    /// </summary>
    /// <param name="msg">服务器返回数据</param>
    private void SmsResponseCallback(string msg)
    {
        RecGetyzm rec = JsonHelper.ParseMsg<RecGetyzm>(msg);    // 解析数据
        // Success is recognized by comparing against a fixed server string; a reply that matches
        // neither branch shows no prompt.
        if (rec.Message == "发送验证码成功，请查看手机短信！")   // 判断消息
        {
            StartCoroutine(ShowPrompt("2503"));    // 验证码已发送，请注意查收
        }
        else if (rec.Message == MsgHelper.GaiShouJiHaoWeiZhuCe)     // 判断消息
        {
            StartCoroutine(ShowPrompt("2517"));    // 该手机号未注册
        }
    }

    /// <summary>
    /// 服务器重置请求响应回调
    /// </summary>
    /// <param name="msg">服务器返回数据</param>
    private void ResponseCallback(string msg)
    {
        RecRegister rec = JsonHelper.ParseMsg<RecRegister>(msg);    // 解析数据

        switch (rec.Message)
        {
            // GoBack closes this view first. PromptHelper.Msg is filled before OpenViewNoStack, so
            // the message is in place when the opened view starts.
            case "密码设置成功":    // 判断消息
                GoBack();   // 返回
                PromptHelper.Msg = LanguageSettings.GetText("2513"); // 提示消息为空密码设置成功
                OpenViewNoStack(ViewIndex.FadePrompt);  // 显示快速提示框
                break;
            case MsgHelper.VeriCodeIsEmpty:
                StartCoroutine(ShowPrompt("1603"));    // 请输入验证码
                break;
            case MsgHelper.VeriCodeError:
                StartCoroutine(ShowPrompt("2506"));    // 验证码错误
                break;
            case MsgHelper.VeriCodeTimeout:
                StartCoroutine(ShowPrompt("2522"));    // 验证码已过期
                break;
            // Any other message, including a null one, falls to the generic failure prompt 2514.
            default:
                StartCoroutine(ShowPrompt("2514"));    // 密码设置失败
                break;
        }
    }
}
