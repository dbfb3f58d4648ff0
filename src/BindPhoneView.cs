/*
 * Binds a phone number to a WeChat sign-in: the user requests an SMS code, then submits the phone
 * and code. Each failed input check or server reply is reported through a two-second prompt panel.
 * Both buttons validate locally first, build the request body in PostDataHelper and send it
 * through HttpHelper, whose reply goes to SmsResponseCallback or ResponseCallback. A successful
 * bind stores the user, records the WeChat login, closes every stacked view and shows a FadePrompt
 * message.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class BindPhoneView : View
{
    [SerializeField]
    private Button smsBtn;
    [SerializeField]
    private Button confirmBtn;
    [SerializeField]
    private Button returnBtn;

    [SerializeField]
    private InputField phoneInput;
    [SerializeField]
    private InputField smsInput;

    [SerializeField]
    private GameObject curPrompt;
    [SerializeField]
    private Text promptText;

    [SerializeField]
    private TextExtra[] texts;

    protected override void Awake()
    {
        base.Awake();
        smsBtn.onClick.AddListener(ClickSmsBtn);
        confirmBtn.onClick.AddListener(ClickConfirmBtn);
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
    }

    protected override void GoBack()
    {
        CloseView();
    }

    private void ClickSmsBtn()
    {
        // Checks run in order and stop at the first failure: an empty phone, then a phone that
        // fails RegexHelper.MobileNumber. Only a phone passing both triggers the code request with
        // the "BindMobile" purpose.
        if (phoneInput.text == string.Empty)
        {
            StartCoroutine(ShowPrompt("2102"));
        }
        else if (!Regex.IsMatch(phoneInput.text, RegexHelper.MobileNumber))
        {
            StartCoroutine(ShowPrompt("2107"));
        }
        else
        {
            PostDataHelper.GenerateGetyzm(phoneInput.text, "BindMobile");
            StartCoroutine(HttpHelper.SendRequest(PostDataHelper.Getyzm, UrlHelper.Getyzm, SmsResponseCallback));
        }
    }
    private void ClickConfirmBtn()
    {
        // Same phone checks as the SMS button, then the code must be non-empty and match
        // RegexHelper.SmsNumber before the bind request is sent.
        if (phoneInput.text == string.Empty)
        {
            StartCoroutine(ShowPrompt("2102"));
        }
        else if (!Regex.IsMatch(phoneInput.text, RegexHelper.MobileNumber))
        {
            StartCoroutine(ShowPrompt("2107"));
        }
        else if (smsInput.text == string.Empty)
        {
            StartCoroutine(ShowPrompt("1603"));
        }
        else if (!Regex.IsMatch(smsInput.text, RegexHelper.SmsNumber))
        {
            StartCoroutine(ShowPrompt("2520"));
        }
        else
        {
            // The bind body carries "WX" as the login type, the third-party ID, nickname and
            // avatar already held in UserHelper, and the current language.
            PostDataHelper.GenerateBindMobile(phoneInput.text, smsInput.text, "WX",
                UserHelper.ThirdPartyID, UserHelper.NickName, UserHelper.HeadImgUrl, LanguageSettings.GetLanguage());
            StartCoroutine(HttpHelper.SendRequest(PostDataHelper.BindMobile, UrlHelper.BindMobile, ResponseCallback));
        }
    }
    private void ClickReturnBtn()
    {
        GoBack();
    }

    /// <summary>
    /// Shows the localised message for textId in the shared prompt panel and hides it two seconds
    /// later; the font is set each time so the message follows the current language.
    /// </summary>
    private IEnumerator ShowPrompt(string textId)
    {
        curPrompt.SetActive(true);
        promptText.font = fonts[LanguageSettings.CurrentLanguage];
        promptText.text = LanguageSettings.GetText(textId);
        yield return new WaitForSeconds(2f);
        curPrompt.SetActive(false);
    }

    private void SmsResponseCallback(string msg)
    {
        RecGetyzm rec = JsonHelper.ParseMsg<RecGetyzm>(msg);
        // Success is matched against a fixed literal, while the other outcomes use MsgHelper
        // constants; any other reply shows no prompt.
        if (rec.Message == "发送验证码成功，请查看手机短信！")
        {
            StartCoroutine(ShowPrompt("2503"));
        }
        else if (rec.Message == MsgHelper.ChongFuZhuCe)
        {
            StartCoroutine(ShowPrompt("2515"));
        }
        else if (rec.Message == MsgHelper.DuanXinChaoGuoShangXian)
        {
            StartCoroutine(ShowPrompt("2524"));
        }
    }
    private void ResponseCallback(string msg)
    {
        RecBindMobile rec = JsonHelper.ParseMsg<RecBindMobile>(msg);
        if (rec.Message == MsgHelper.Success)
        {
            UserHelper.WXLoginSaveUserInfo(rec.Data.Id, rec.Data.LastLoginId, rec.Data.Phone, rec.Data.NickName,
                rec.Data.HeadImg, LoginTypeStr.WeChat);
            LoginStatus.ThirdPartyLoginSuccess(LoginTypeStr.WeChat, rec.Data.Id, rec.Data.NickName, rec.Data.HeadImg,
                phoneInput.text, UserHelper.ThirdPartyID);

            // Stacked views are closed before the prompt is opened outside the stack, so the
            // FadePrompt, which reads PromptHelper.Msg, is left showing the bind-success text.
            CloseAllViewInStack();

            PromptHelper.Msg = LanguageSettings.GetText("2521");
            OpenViewNoStack(ViewIndex.FadePrompt);
        }
        else if (rec.Message == MsgHelper.VeriCodeError)
        {
            StartCoroutine(ShowPrompt("2506"));
        }
        else if (rec.Message == MsgHelper.VeriCodeTimeout)
        {
            StartCoroutine(ShowPrompt("2522"));
        }
        else
        {
            // Any reply other than Success, VeriCodeError or VeriCodeTimeout shows the same
            // generic failure prompt.
            StartCoroutine(ShowPrompt("2523"));
        }
    }
}
