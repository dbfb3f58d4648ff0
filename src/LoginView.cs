using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LoginView : View
{
    [SerializeField]
    private Button createAccountBtn;
    [SerializeField]
    private Button forgetPasswordBtn;
    [SerializeField]
    private Button loginBtn;
    [SerializeField]
    private Button wechatLoginBtn;
    [SerializeField]
    private InputField account;
    [SerializeField]
    private InputField password;
    [SerializeField]
    private Button returnBtn;
    [SerializeField]
    private GameObject curPrompt;
    [SerializeField]
    private Text promptText;

    [SerializeField]
    private TextExtra[] texts;

    protected override void Awake()
    {
        base.Awake();

        createAccountBtn.onClick.AddListener(ClickCreateAccountBtn);
        forgetPasswordBtn.onClick.AddListener(ClickForgetPasswordBtn);
        loginBtn.onClick.AddListener(ClickLoginBtn);
        wechatLoginBtn.onClick.AddListener(ClickWechatLoginBtn);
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

        CloseAllPrompts();

        account.text = string.Empty;
        password.text = string.Empty;

        //如果最后登录是手机登录就显示记录
        User user = DBHelper.DynamicQuery<User>("select * from user where id = 2");

        if (user != null)
        {
            //只显示手机登录的账号
            account.text = user.Status;
        }

        if (!WXManager.Instance.IsWXInstalled())
        {
            wechatLoginBtn.gameObject.SetActive(false);
        }
    }

    protected override void GoBack()
    {
        CloseView();
    }

    private void ClickCreateAccountBtn()
    {
        OpenViewInStack(ViewIndex.Register);
    }

    private void ClickForgetPasswordBtn()
    {
        OpenViewInStack(ViewIndex.Password);
    }

    private void ClickLoginBtn()
    {
        if (account.text == string.Empty)
        {
            StartCoroutine(ShowPrompt("2508"));
        }
        else
        {
            if (!System.Text.RegularExpressions.Regex.IsMatch(account.text, RegexHelper.MobileNumber))
            {
                StartCoroutine(ShowPrompt("2107"));
            }
            else
            {
                if (password.text == string.Empty)
                {
                    StartCoroutine(ShowPrompt("2509"));
                }
                else
                {
                    string deviceType = "android";

#if UNITY_IOS
        deviceType = "ios";
#elif UNITY_ANDROID
                    deviceType = "android";
#endif

                    PostDataHelper.GenerateLogin(account.text, password.text, SystemInfo.deviceUniqueIdentifier, deviceType, LanguageSettings.GetLanguage());

                    StartCoroutine(HttpHelper.SendRequest(PostDataHelper.Login, UrlHelper.Login, ResponseCallback));
                }
            }
        }
    }

    private void ClickWechatLoginBtn()
    {
        WXManager.Instance.WechatLogin();
    }

    private void ClickReturnBtn()
    {
        GoBack();
    }

    private IEnumerator ShowPrompt(string textId)
    {
        curPrompt.SetActive(true);

        promptText.font = fonts[LanguageSettings.CurrentLanguage];
        promptText.text = LanguageSettings.GetText(textId);

        yield return new WaitForSeconds(2f);

        curPrompt.SetActive(false);
    }

    private void CloseAllPrompts()
    {
        curPrompt.SetActive(false);
    }

    private void ResponseCallback(string msg)
    {
        RecLogin rec = JsonHelper.ParseMsg<RecLogin>(msg);

        if (rec.Message == MsgHelper.Success)
        {
            UserHelper.PhoneLoginSaveUserInfo(rec.Data.Id, rec.Data.LastLoginId, rec.Data.Phone, rec.Data.NickName, rec.Data.HeadImg, LoginTypeStr.Phone);

            LoginStatus.LoginSuccess(LoginTypeStr.Phone, rec.Data.Id, rec.Data.NickName, rec.Data.HeadImg, rec.Data.Phone, password.text);

            GoBack();

            UmengManager.ProfileSignIn(rec.Data.Id, LoginTypeStr.Phone);
        }
        else if (rec.Message == MsgHelper.UserNameOrPwdError)
        {
            StartCoroutine(ShowPrompt("2510"));
        }
        else if (rec.Message == MsgHelper.NotFoundUser)
        {
            StartCoroutine(ShowPrompt("2511"));
        }
        else if (rec.Message == MsgHelper.UserNotRegister)
        {
            StartCoroutine(ShowPrompt("2512"));
        }
    }
}
