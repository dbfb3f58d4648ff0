/*
 * Drives the phone registration form: it checks the fields on the client, asks the server for an
 * SMS code, and posts the registration. Each request is first staged in a PostDataHelper field and
 * then sent by HttpHelper.SendRequest. Its reply reaches a callback that maps the server message
 * to a localized prompt. On success it stores the user, reports the login, clears the view stack
 * and shows a fade prompt outside the stack.
 */
using LitJson;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class RegisterView : View
{
    [SerializeField] private Button smsBtn;               // 短讯验证按钮
    [SerializeField] private InputField nicknameInput;      // 昵称输入框
    [SerializeField] private InputField phoneInput;         // 电话号码输入框
    [SerializeField] private InputField smsInput;           // 短讯验证 输入框
    [SerializeField] private InputField passwordInput;      // 密码输入框
    [SerializeField] private InputField confirmPasswordInput;   // 确认密码输入框
    [SerializeField] private Button confirmBtn;             // 确认按钮

    /// <summary>
    /// One prompt box is shared by every message; ShowPrompt shows it with new text and hides it
    /// after 2 seconds.
    /// </summary>
    [SerializeField] private GameObject curPrompt;          // 当前提示框
    [SerializeField] private Text promptText;               // 提示文本
    [SerializeField] private Button serviceBtn;             // 服务协议按钮
    [SerializeField] private Button privacyBtn;             // 隐私政策按钮
    [SerializeField] private Toggle agreeToggle;            // 同意 Toggle
    [SerializeField] private Button returnBtn;              // 返回按钮
    [SerializeField] private TextExtra[] texts;             // 多语言文本
    /// <summary>
    /// Indexed by LanguageSettings.CurrentLanguage, so it needs one entry per language; Refresh
    /// shows only that entry.
    /// </summary>
    [SerializeField] private GameObject[] policys;          // 协议 父节点

    protected override void Awake()
    {
        base.Awake();
        smsBtn.onClick.AddListener(ClickSMSBtn);
        confirmBtn.onClick.AddListener(ClickConfirmBtn);
        serviceBtn.onClick.AddListener(ClickServiceBtn);
        privacyBtn.onClick.AddListener(ClickPrivacyBtn);
        returnBtn.onClick.AddListener(ClickReturnBtn);
    }

    protected override void Open(bool isRefresh = true)
    {
        gameObject.SetActive(true);
        // Returning from the service or privacy view goes through View.CloseView, which reopens
        // this view with Open(false), so the typed values and the toggle are kept.
        if (isRefresh) Refresh();
    }

    protected override void Close()
    {
        gameObject.SetActive(false);
    }

    protected override void Refresh()
    {
        for (int i = 0; i < texts.Length; i++)
        {
            // fonts and each fontSize array are indexed by the current language code, and the text
            // key is the Text object's name.
            texts[i].text.font = fonts[LanguageSettings.CurrentLanguage];
            texts[i].text.text = LanguageSettings.GetText(texts[i].text.name);
            texts[i].text.fontSize = texts[i].fontSize[LanguageSettings.CurrentLanguage];
        }
        promptText.font = fonts[LanguageSettings.CurrentLanguage];
        // 显示对应的协议
        for (int i = 0; i < policys.Length; i++)
        {
            policys[i].SetActive(false);
        }
        policys[LanguageSettings.CurrentLanguage].SetActive(true);

        CloseAllPrompts();

        // A refreshing open always starts with an empty form and the agreement toggle off.
        nicknameInput.text = string.Empty;
        phoneInput.text = string.Empty;
        passwordInput.text = string.Empty;
        confirmPasswordInput.text = string.Empty;
        smsInput.text = string.Empty;
        agreeToggle.isOn = false;
    }

    protected override void GoBack()
    {
        CloseView();
    }

    // 点击获取短讯验证按钮
    private void ClickSMSBtn()
    {
        // The empty check comes first so an empty field gets its own prompt rather than the format
        // prompt.
        if (phoneInput.text == string.Empty)
        {
            StartCoroutine(ShowPrompt("2102"));
            return;
        }

        if (Regex.IsMatch(phoneInput.text, RegexHelper.MobileNumber))
        {
            // Stages the request body in PostDataHelper.Getyzm, which the next line sends, so the
            // order matters.
            PostDataHelper.GenerateGetyzm(phoneInput.text, "regist");
            StartCoroutine(HttpHelper.SendRequest(PostDataHelper.Getyzm, UrlHelper.Getyzm, SmsResponseCallback));
        }
        else
        {
            StartCoroutine(ShowPrompt("2107"));
        }
    }

    // 点击确认按钮
    private void ClickConfirmBtn()
    {
        // Checks run in order and stop at the first failure with a single prompt. The SMS code is
        // not checked here; an empty code goes to the server, and ResponseCallback maps the
        // VeriCodeIsEmpty reply to a prompt.
        if (nicknameInput.text == string.Empty)
        {
            StartCoroutine(ShowPrompt("2101"));
            return;
        }
        if (!Regex.IsMatch(phoneInput.text, RegexHelper.MobileNumber))
        {
            StartCoroutine(ShowPrompt("2107"));
            return;
        }
        if (passwordInput.text == string.Empty)
        {
            StartCoroutine(ShowPrompt("1801"));
            return;
        }
        if (passwordInput.text != confirmPasswordInput.text)
        {
            StartCoroutine(ShowPrompt("2110"));
            return;
        }
        if (!agreeToggle.isOn)
        {
            StartCoroutine(ShowPrompt("2111"));
            return;
        }

        PostDataHelper.GenerateRegister(nicknameInput.text, phoneInput.text, phoneInput.text, smsInput.text, passwordInput.text);
        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.Register, UrlHelper.Register, ResponseCallback));
    }

    // 点击服务协议按钮
    private void ClickServiceBtn()
    {
        // Stages the request that ServiceView.Refresh sends, so it must run before the view opens.
        PostDataHelper.GenerateSetUpInfo("1");
        OpenViewInStack(ViewIndex.Service);
    }

    // 点击隐私政策按钮
    private void ClickPrivacyBtn()
    {
        PostDataHelper.GenerateSetUpInfo("2");
        OpenViewInStack(ViewIndex.Policy);
    }

    // 点击返回按钮
    private void ClickReturnBtn()
    {
        GoBack();
    }

    private IEnumerator ShowPrompt(string textId)
    {
        curPrompt.SetActive(true);
        promptText.text = LanguageSettings.GetText(textId);
        yield return new WaitForSeconds(2);
        curPrompt.SetActive(false);
    }

    private void CloseAllPrompts()
    {
        curPrompt.SetActive(false);
    }

    private void SmsResponseCallback(string msg)
    {
        RecGetyzm recSuccess = JsonHelper.ParseMsg<RecGetyzm>(msg);
        // Matched against a fixed success text; any message other than these two shows no prompt.
        if (recSuccess.Message == "发送验证码成功，请查看手机短信！")
        {
            StartCoroutine(ShowPrompt("2503"));
        }
        else if (recSuccess.Message == MsgHelper.ChongFuZhuCe)
        {
            StartCoroutine(ShowPrompt("2515"));
        }
    }

    private void ResponseCallback(string msg)
    {
        RecRegister recRegister = JsonHelper.ParseMsg<RecRegister>(msg);
        if (recRegister.Message == MsgHelper.Success)
        {
            UserHelper.PhoneLoginSaveUserInfo(recRegister.Data.UserId, recRegister.Data.LastLoginId, phoneInput.text, nicknameInput.text, UrlHelper.TouXiang_04, LoginTypeStr.Phone);
            LoginStatus.LoginSuccess(LoginTypeStr.Phone, recRegister.Data.UserId, nicknameInput.text,
                UrlHelper.TouXiang_04, phoneInput.text, passwordInput.text);
            // CloseAllViewInStack pops through View.CloseView, so View.refreshAction runs once the
            // stack is empty; the fade prompt opens after that, outside the stack.
            CloseAllViewInStack();
            PromptHelper.Msg = LanguageSettings.GetText("2501");
            OpenViewNoStack(ViewIndex.FadePrompt);
        }
        else if (recRegister.Message == MsgHelper.ChongFuZhuCe)
        {
            StartCoroutine(ShowPrompt("2515"));
        }
        else if (recRegister.Message == MsgHelper.VeriCodeIsEmpty)
        {
            StartCoroutine(ShowPrompt("1603"));
        }
        else if (recRegister.Message == MsgHelper.VeriCodeError)
        {
            StartCoroutine(ShowPrompt("2506"));
        }
        else if (recRegister.Message == MsgHelper.VeriCodeTimeout)
        {
            StartCoroutine(ShowPrompt("2522"));
        }
        else
        {
            // Any reply not matched above, including unknown errors, gets the generic failure
            // prompt.
            StartCoroutine(ShowPrompt("2502"));
        }
    }
} // class RegisterView
