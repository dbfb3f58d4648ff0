/*
 * Home screen. It wires the course, font library, store, message, setting and avatar buttons to
 * views, and on every Open it localizes labels, picks a Spine idle animation for the language and
 * restores the user's avatar and nickname. Login state comes from local records read through
 * DBHelper.DynamicQuery: the Status of record 5 chooses visitor or logged in, and the Status of
 * record 1 chooses which stored login request is sent again. The login callbacks fill UserHelper
 * and the nickname label. SetAvatarFromWeb downloads the avatar into avatarImg and
 * UserHelper.CurrentHeadImg, and for logins that are not visitor logins it also posts the URL back
 * to the server.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

/// <summary>
/// Component holding a LoginRecord counter that starts at 0. HomeView adds one of these to its own
/// GameObject in Awake.
/// </summary>
public class HomeAsset : MonoBehaviour
{
    public int LoginRecord { get; set; } = 0;
}

public class HomeView : View
{
    private HomeAsset asset;

    [SerializeField]
    private Text nickName;
    [SerializeField]
    private Button worldChallengeBtn;
    [SerializeField]
    private Button courseBtn01;
    [SerializeField]
    private Button courseBtn01Copy;
    [SerializeField]
    private Button courseBtn02;
    [SerializeField]
    private Button courseBtn02Copy;
    [SerializeField]
    private Button courseBtn03;
    [SerializeField]
    private Button courseBtn03Copy;
    [SerializeField]
    private Button courseBtn04;
    [SerializeField]
    private Button courseBtn04Copy;
    [SerializeField]
    private Button courseBtn05;
    [SerializeField]
    private Button courseBtn05Copy;
    [SerializeField]
    private Button courseBtn06;
    [SerializeField]
    private Button courseBtn06Copy;
    [SerializeField]
    private Button fontLibBtn;
    [SerializeField]
    private Button mallBtn;
    [SerializeField]
    private Button messageBtn;
    [SerializeField]
    private Button wonderfulBtn;
    [SerializeField]
    private Button settingBtn;
    [SerializeField]
    private Button avatarBtn;
    [SerializeField]
    private Image avatarImg;
    [SerializeField]
    private SkeletonGraphic qima;

    [SerializeField]
    private TextExtra[] texts;

    /// <summary>
    /// Null until Awake has added the HomeAsset component.
    /// </summary>
    public HomeAsset Asset
    {
        get { return asset; }
    }

    [SerializeField]
    private Text test; 

    protected override void Awake()
    {
        base.Awake();

        asset = gameObject.AddComponent<HomeAsset>();

        worldChallengeBtn.onClick.AddListener(ClickWorldChallengeBtn);
        // Each course button and its Copy twin share one handler, so both open the same course.
        courseBtn01.onClick.AddListener(ClickCourseBtn01);
        courseBtn01Copy.onClick.AddListener(ClickCourseBtn01);
        courseBtn02.onClick.AddListener(ClickCourseBtn02);
        courseBtn02Copy.onClick.AddListener(ClickCourseBtn02);
        courseBtn03.onClick.AddListener(ClickCourseBtn03);
        courseBtn03Copy.onClick.AddListener(ClickCourseBtn03);
        courseBtn04.onClick.AddListener(ClickCourseBtn04);
        courseBtn04Copy.onClick.AddListener(ClickCourseBtn04);
        courseBtn05.onClick.AddListener(ClickCourseBtn05);
        courseBtn05Copy.onClick.AddListener(ClickCourseBtn05);
        courseBtn06.onClick.AddListener(ClickCourseBtn06);
        courseBtn06Copy.onClick.AddListener(ClickCourseBtn06);
        fontLibBtn.onClick.AddListener(ClickFontLibBtn);
        messageBtn.onClick.AddListener(ClickMessageBtn);
        wonderfulBtn.onClick.AddListener(ClickWonderfulBtn);
        mallBtn.onClick.AddListener(ClickMallBtn);
        settingBtn.onClick.AddListener(ClickSettingBtn);
        avatarBtn.onClick.AddListener(ClickAvatarBtn);

        //监测是否已登录
        refreshAction = AutoRefresh;
    }

    /// <summary>
    /// Always refreshes and ignores the isRefresh argument, so the login check and the avatar
    /// download run on every open.
    /// </summary>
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

        nickName.font = fonts[LanguageSettings.CurrentLanguage];

        // Any language other than these three keeps whatever animation track 0 is already playing.
        if (LanguageSettings.CurrentLanguage == (int)LanguageEnum.Laos)
        {
            qima.AnimationState.SetAnimation(0, "idle", true);
        }
        else if(LanguageSettings.CurrentLanguage == (int)LanguageEnum.Chinese)
        {
            qima.AnimationState.SetAnimation(0, "idle3", true);
        }
        else if(LanguageSettings.CurrentLanguage == (int)LanguageEnum.English)
        {
            qima.AnimationState.SetAnimation(0, "idle2", true);
        }

        // Record 5 holds the login state: "0" shows the visitor avatar and name, "1" sends the
        // stored login again, and any other value leaves the avatar and nickname as they were.
        User user = DBHelper.DynamicQuery<User>(5);

        //最后登录方式是游客
        if (user.Status == "0")
        {
            SetAvatarFromWeb(UrlHelper.TouXiang_04, LoginTypeStr.Visitor);
            nickName.text = LanguageSettings.GetText("1105");
        }
        else if (user.Status == "1")//微信或手机登录
        {
            // Record 1 holds the last login type. A value other than phone or WeChat sends no
            // request.
            User lastUser = DBHelper.DynamicQuery<User>(1);

            if (lastUser.Status == LoginTypeStr.Phone)
            {
                // Sends PostDataHelper.Login as last built. It is not rebuilt here, so it depends
                // on the body built during the earlier login.
                StartCoroutine(HttpHelper.SendRequest(PostDataHelper.Login, UrlHelper.Login, ResponseCallbackByPhone));
            }
            else if(lastUser.Status == LoginTypeStr.WeChat)
            {
                StartCoroutine(HttpHelper.SendRequest(PostDataHelper.LoginFastNew, UrlHelper.LoginFastNew, ResponseCallbackByWeChat));
            }
        }
    }

    private void ClickWorldChallengeBtn()
    {
        // An empty UserID means no one is logged in, so the login prompt opens outside the view
        // stack instead of the challenge view.
        if (UserHelper.UserID != string.Empty)
        {
            OpenViewInStack(ViewIndex.WorldChallenge);
        }
        else
        {
            OpenViewNoStack(ViewIndex.LoginPrompt);
        }
    }

    private void ClickCourseBtn01()
    {               
        // Builds the course list request for course "1" and then opens the Course view. Buttons 02
        // to 05 differ only in this number and in the analytics event name.
        PostDataHelper.GenerateKeChengList("1");
        OpenViewInStack(ViewIndex.Course);

        UmengManager.Event("Course01");
    }

    private void ClickCourseBtn02()
    {
        PostDataHelper.GenerateKeChengList("2");
        OpenViewInStack(ViewIndex.Course);

        UmengManager.Event("Course02");
    }

    private void ClickCourseBtn03()
    {
        PostDataHelper.GenerateKeChengList("3");
        OpenViewInStack(ViewIndex.Course);

        UmengManager.Event("Course03");
    }

    private void ClickCourseBtn04()
    {
        PostDataHelper.GenerateKeChengList("4");
        OpenViewInStack(ViewIndex.Course);

        UmengManager.Event("Course04");
    }

    private void ClickCourseBtn05()
    {
        PostDataHelper.GenerateKeChengList("5");
        OpenViewInStack(ViewIndex.Course);

        UmengManager.Event("Course05");
    }

    private void ClickCourseBtn06()
    {
        // Course 6 opens no view; it only shows the fading prompt with text 1106, the same one the
        // wonderful button shows.
        PromptHelper.Msg = LanguageSettings.GetText("1106");
        OpenViewNoStack(ViewIndex.FadePrompt);
    }

    private void ClickFontLibBtn()
    {
        // Builds the unfiltered list request that FontLibView.Refresh sends without rebuilding.
        PostDataHelper.GenerateZiKuList("");
        OpenViewInStack(ViewIndex.FontLib);

        UmengManager.Event("FontLib");
    }

    private void ClickMallBtn()
    {
        OpenViewInStack(ViewIndex.Mall);

        UmengManager.Event("Mall");
    }

    private void ClickMessageBtn()
    {
        if (UserHelper.UserID != string.Empty)
        {
            OpenViewInStack(ViewIndex.Message);
        }
        else
        {
            OpenViewNoStack(ViewIndex.LoginPrompt);
        }
    }

    private void ClickWonderfulBtn()
    {
        PromptHelper.Msg = LanguageSettings.GetText("1106");
        OpenViewNoStack(ViewIndex.FadePrompt);
    }

    private void ClickSettingBtn()
    {
        OpenViewInStack(ViewIndex.Setting);
    }

    private void ClickAvatarBtn()
    {
        if (UserHelper.UserID != string.Empty)
        {
            OpenViewInStack(ViewIndex.PersonalCenter);
        }
        else
        {
            OpenViewNoStack(ViewIndex.LoginPrompt);
        }
    }

    /// <summary>
    /// On success it copies the phone login data into UserHelper and shows the nickname cut to
    /// GetNickLength characters: in Chinese, "ABCDEF" becomes "ABCD..." while a 4-character name
    /// stays whole. An empty head image URL falls back to the default avatar as a visitor, so
    /// nothing is posted back. On failure it shows the visitor avatar and name but leaves
    /// UserHelper as it was.
    /// </summary>
    private void ResponseCallbackByPhone(string msg)
    {
        RecLogin rec = JsonHelper.ParseMsg<RecLogin>(msg);

        if (rec.Message == MsgHelper.Success)
        {
            UserHelper.Phone = rec.Data.Phone;
            UserHelper.LoginType = LoginTypeStr.Phone;
            UserHelper.UserID = rec.Data.Id;
            UserHelper.LastLoginID = rec.Data.LastLoginId;
            UserHelper.NickName = rec.Data.NickName;
            if(UserHelper.NickName.Length > GetNickLength())
            {
                nickName.text = UserHelper.NickName.Substring(0, GetNickLength()) + "...";
            }
            else
            {
                nickName.text = UserHelper.NickName;
            }
            UserHelper.HeadImgUrl = rec.Data.HeadImg;

            //头像
            if (string.IsNullOrEmpty(UserHelper.HeadImgUrl))
            {
                SetAvatarFromWeb(UrlHelper.TouXiang_04, LoginTypeStr.Visitor);
            }
            else
            {
                SetAvatarFromWeb(UserHelper.HeadImgUrl, LoginTypeStr.Phone);
            }
        }
        else
        {
            SetAvatarFromWeb(UrlHelper.TouXiang_04, LoginTypeStr.Visitor);
            nickName.text = LanguageSettings.GetText("1105");
        }
    }

    /// <summary>
    /// Same steps as the phone callback, but the login type stored and passed to SetAvatarFromWeb
    /// is WeChat.
    /// </summary>
    private void ResponseCallbackByWeChat(string msg)
    {
        RecLoginFastNew rec = JsonHelper.ParseMsg<RecLoginFastNew>(msg);

        if (rec.Message == MsgHelper.Success)
        {
            UserHelper.Phone = rec.Data.Phone;
            UserHelper.LoginType = LoginTypeStr.WeChat;
            UserHelper.UserID = rec.Data.Id;
            UserHelper.LastLoginID = rec.Data.LastLoginId;
            UserHelper.NickName = rec.Data.NickName;
            if (UserHelper.NickName.Length > GetNickLength())
            {
                nickName.text = UserHelper.NickName.Substring(0, GetNickLength()) + "...";
            }
            else
            {
                nickName.text = UserHelper.NickName;
            }
            UserHelper.HeadImgUrl = rec.Data.HeadImg;

            //头像
            if (string.IsNullOrEmpty(UserHelper.HeadImgUrl))
            {
                SetAvatarFromWeb(UrlHelper.TouXiang_04, LoginTypeStr.Visitor);
            }
            else
            {
                SetAvatarFromWeb(UserHelper.HeadImgUrl, LoginTypeStr.WeChat);
            }
        }
        else
        {
            SetAvatarFromWeb(UrlHelper.TouXiang_04, LoginTypeStr.Visitor);
            nickName.text = LanguageSettings.GetText("1105");
        }
    }

    /// <summary>
    /// Redraws the avatar and nickname from UserHelper and record 1 without a login request. For a
    /// login that is not a visitor login, it reposts UserHelper.HeadImgUrl to the server through
    /// SetAvatarFromWeb.
    /// </summary>
    private void AutoRefresh()
    {
        User user = DBHelper.DynamicQuery<User>(1);

        if (user.Status != LoginTypeStr.Visitor)
        {
            SetAvatarFromWeb(UserHelper.HeadImgUrl, user.Status);
        }
        else
        {
            SetAvatarFromWeb(UrlHelper.TouXiang_04, LoginTypeStr.Visitor);
        }

        if (user.Status != LoginTypeStr.Visitor)
        {
            if(UserHelper.NickName.Length > GetNickLength())
            {
                nickName.text = UserHelper.NickName.Substring(0, GetNickLength()) + "...";
            }
            else
            {
                nickName.text = UserHelper.NickName;
            }
        }
        else
        {
            nickName.text = LanguageSettings.GetText("1105");
        }
    }

    /// <summary>
    /// Maximum nickname length before "..." is added: 4 characters for Chinese and 3 for Laos,
    /// English and any other language.
    /// </summary>
    private int GetNickLength()
    {
        int len = 3;

        switch (LanguageSettings.CurrentLanguage)
        {
            case (int)LanguageEnum.Laos:
                len = 3;
                break;
            case (int)LanguageEnum.English:
                len = 3;
                break;
            case (int)LanguageEnum.Chinese:
                len = 4;
                break;
        }

        return len;
    }

    private void SetAvatarFromWeb(string imgUrl, string loginType)
    {
        // The download runs as a coroutine, so avatarImg changes later when UpdateImg is called
        // and not before this method returns.
        StartCoroutine(HttpHelper.GetSprite(imgUrl, UpdateImg));

        // Only logged-in users post the URL; the callback is null, so the server's answer is
        // ignored.
        if (loginType != LoginTypeStr.Visitor)
        {
            PostDataHelper.GenerateUpdateHeadImg(UserHelper.UserID, imgUrl);

            StartCoroutine(HttpHelper.SendRequest(PostDataHelper.UpdateHeadImg, UrlHelper.UpdateHeadImg, null));
        }
    }

    private void UpdateImg(Sprite sprite)
    {
        avatarImg.sprite = sprite;

        // Also kept in UserHelper so other code can read the current avatar sprite.
        UserHelper.CurrentHeadImg = sprite;
    }
}
