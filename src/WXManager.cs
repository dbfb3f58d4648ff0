/*
 * Connects an Android plugin for WeChat login, payment and sharing, and runs the HTTP steps that
 * follow each one. Start creates the plugin object through the class named in className, so
 * WechatLogin, ShareWebPage and the payment hand-off need Start to have run. Login passes from
 * Json_Access_Token, which requests user info, to Json_UserInfo, which filters the name and
 * avatar, posts a quick login and stores the third-party details in UserHelper. ResponseCallback
 * then saves the session or opens phone binding. Payment posts the order to UrlHelper.OrderPay and
 * hands the returned parameters to the plugin.
 */
using LitJson;
using UnityEngine;

public class WXManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so Instance is null until Start has run.
    /// </summary>
    private static WXManager instance;
    public static WXManager Instance { get { return instance; } }

    public string className = "com.telbelix.xdhz12.MyPluginClass";

    AndroidJavaObject pluginObject = null;

    /// <summary>
    /// WeChat API host (setting WX_API_HOST).
    /// </summary>
    static readonly string wxApiHost = System.Environment.GetEnvironmentVariable("WX_API_HOST") ?? "https://api.weixin.qq.com";

    readonly string getAccessToken = wxApiHost + "/sns/oauth2/access_token?appid={0}&secret={1}&code={2}&grant_type=authorization_code";
    /// <summary>
    /// {0} takes access_token and {1} takes openid from the token parsed in Json_Access_Token.
    /// </summary>
    readonly string userInfo = wxApiHost + "/sns/userinfo?access_token={0}&openid={1}";

    readonly string WX_APPID = "YOUR_WX_APPID";
    readonly string WX_SECRET = "YOUR_WX_SECRET";

    private void Start()
    {
        instance = this;
        AndroidJavaClass jc = new AndroidJavaClass(className); //获得插件的包名类名
        // The GameObject's name is passed to the plugin's GetInstance, so renaming this object
        // changes what the plugin is given.
        pluginObject = jc.CallStatic<AndroidJavaObject>("GetInstance", gameObject.name);            // 获得对象——，参数为调用插件的游戏物体名 
    }

    /// <summary>
    /// 微信登录
    /// </summary>
    public void WechatLogin()
    {
        pluginObject.Call("WechatLogin");
        
    }

    /// <summary>
    /// 微信支付
    /// </summary>
    public void WechatPay(string orderRecId, string paytype)
    {
        RecPayInfo recPayInfo = new RecPayInfo();
        recPayInfo.orderRecId = orderRecId;
        recPayInfo.paytype = paytype;
        Debug.Log("调用微信Pay方法 : " + recPayInfo.orderRecId + "  " + recPayInfo.paytype);
        // The request runs as a coroutine, and ResponseCallbackByPay receives the reply text.
        StartCoroutine(HttpHelper.SendRequest(recPayInfo, UrlHelper.OrderPay, ResponseCallbackByPay));
    }

    /// <summary>
    /// 內部分享网页
    /// </summary>
    public void ShareWebPage(WXScene scene, string url, string title, string content, byte[] thumb)
    {
        // The scene enum is passed to the plugin as its int value.
        pluginObject.Call("ShareWebPage", (int)scene, url, title, content, thumb);
    }

    /// <summary>
    /// 获取Token
    /// </summary>
    public void Json_Access_Token(string msg)
    {
        
        RecAccessToken recAccessToken = JsonHelper.ParseMsg<RecAccessToken>(msg);

        string url = string.Format(userInfo, recAccessToken.access_token, recAccessToken.openid);
        Debug.Log("Unity: request user info");
        // Json_UserInfo receives the user-info reply and continues the login.
        StartCoroutine(HttpHelper.SendRequest(url, Json_UserInfo));
    }

    /// <summary>
    /// 微信分享反馈
    /// </summary>
    public void WXResponse(string msg)
    {
        // Compares against exact reply strings; only the share-success string shows a localized
        // prompt, and the other listed cases do nothing.
        switch (msg)
        {
            case "支付成功":
                break;
            case "支付失败":
                break;
            case "取消支付":
                break;
            case "分享成功":
                PromptHelper.Msg = LanguageSettings.GetText("2529");
                View.OpenViewNoStack(ViewIndex.FadePrompt);
                break;
            case "取消分享":
                break;
            case "分享失败":
                break;
            case "未知原因":
                break;
        }
    }

    /// <summary>
    /// 检测安装APP
    /// </summary>
    public bool IsWXInstalled()
    {
        return true;
    }

    void Json_UserInfo(string msg)
    {
        JsonData jsonData = JsonMapper.ToObject(msg);
        string openId = jsonData["openid"].ToString();
        string nickname = jsonData["nickname"].ToString();
        string headimgurl = jsonData["headimgurl"].ToString();

        // Either value may be replaced by one stored in the local database; see FilterHeadImg and
        // FilterNickname.
        headimgurl = FilterHeadImg(headimgurl);
        nickname = FilterNickname(nickname);

        // Login type WX and the device language are sent together with the filtered values.
        PostDataHelper.GenerateLoginFastNew("WX", openId, nickname, headimgurl, LanguageSettings.GetLanguage());

        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.LoginFastNew, UrlHelper.LoginFastNew, ResponseCallback));
        
        // ResponseCallback later passes ThirdPartyID on to LoginStatus, so these stored values
        // feed the login that follows.
        UserHelper.ThirdPartyID = openId;
        UserHelper.NickName = nickname;
        UserHelper.HeadImgUrl = headimgurl;
    }

    void ResponseCallback(string msg)
    {
        RecLoginFastNew recLoginFastNew = JsonHelper.ParseMsg<RecLoginFastNew>(msg);
        // A Message other than MsgHelper.Success does nothing. On success, Data present means a
        // known account: it is saved, reported to LoginStatus and UmengManager, stacked views
        // close and a prompt shows. Null Data opens the BindPhone view instead.
        if (recLoginFastNew.Message == MsgHelper.Success)
        {
            if (recLoginFastNew.Data != null)
            {
                UserHelper.WXLoginSaveUserInfo(recLoginFastNew.Data.Id, recLoginFastNew.Data.LastLoginId,
                    recLoginFastNew.Data.Phone, recLoginFastNew.Data.NickName, recLoginFastNew.Data.HeadImg, LoginTypeStr.WeChat);

                LoginStatus.ThirdPartyLoginSuccess(LoginTypeStr.WeChat, recLoginFastNew.Data.Id, recLoginFastNew.Data.NickName,
                    recLoginFastNew.Data.HeadImg, recLoginFastNew.Data.Phone, UserHelper.ThirdPartyID);

                View.CloseAllViewInStack();
                PromptHelper.Msg = LanguageSettings.GetText("2521");
                View.OpenViewNoStack(ViewIndex.FadePrompt);
                UmengManager.ProfileSignIn(recLoginFastNew.Data.Id, LoginTypeStr.WeChat);
            }
            else
            {
                View.OpenViewInStack(ViewIndex.BindPhone);
            }
        }
    }

    string FilterHeadImg(string headImgUrl)
    {
        // When the User record queried with 19 has Status "1", the avatar URL becomes the Status
        // of the record queried with 21; otherwise the input comes back unchanged.
        User user = DBHelper.DynamicQuery<User>(19);
        if (user != null && user.Status == "1")
        {
            user = DBHelper.DynamicQuery<User>(21);
            headImgUrl = user.Status;
        }
        return headImgUrl;
    }

    string FilterNickname(string nickname)
    {
        // Same rule as FilterHeadImg, using the records queried with 20 and 22 for the nickname.
        User user = DBHelper.DynamicQuery<User>(20);
        if (user != null && user.Status == "1")
        {
            user = DBHelper.DynamicQuery<User>(22);
            nickname = user.Status;
        }
        return nickname;
    }

    void ResponseCallbackByPay(string msg)
    {
        RecWXPayPara recWXPayPara = JsonHelper.ParseMsg<RecWXPayPara>(msg);
        if (recWXPayPara.Message == MsgHelper.Success)
        {
            Debug.Log("微信支付参数 : " + recWXPayPara.Data.appid + " " + recWXPayPara.Data.partnerid + " " + recWXPayPara.Data.prepayid + " " + recWXPayPara.Data.package + " "
                + recWXPayPara.Data.noncestr + " " + recWXPayPara.Data.timestamp + " " + recWXPayPara.Data.sign);
            // The plugin receives partnerid, prepayid, package, noncestr, timestamp and sign in
            // that order; appid is only logged.
            pluginObject.Call("WechatPay", recWXPayPara.Data.partnerid, recWXPayPara.Data.prepayid, recWXPayPara.Data.package, recWXPayPara.Data.noncestr, recWXPayPara.Data.timestamp, recWXPayPara.Data.sign);
        }
        else
        {
            // On failure only a log line is written, and the plugin is not called.
            Debug.Log("获取微信支付参数失败.");
        }
    }
}
