/*
 * Lets the user pick one of four preset avatars. Refresh reads the stored user row chosen by login
 * type and turns on the toggle whose preset matches its Status; with no row it defaults to the
 * first toggle. Confirm writes the chosen preset back locally, stores it in UserHelper.HeadImgUrl
 * and posts it to the server. When the server replies, the image is downloaded from that URL and
 * cached as UserHelper.CurrentHeadImg, and only then does the view close.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 个人资料修改头像
/// </summary>
public class PersonalAvatarView : View
{
    [SerializeField]
    private Button returnBtn;   // 返回按钮

    [SerializeField]
    private Toggle avatarToggle01;  // 头像 toggle 01

    [SerializeField]
    private Toggle avatarToggle02;  // 头像 toggle 02

    [SerializeField]
    private Toggle avatarToggle03;  // 头像 toggle 03

    [SerializeField]
    private Toggle avatarToggle04;  // 头像 toggle 04

    [SerializeField]
    private Button confirmBtn;  // 确认按钮

    [SerializeField]
    private TextExtra[] texts;  // 需要进行多语言改变的文本

    protected override void Awake()
    {
        base.Awake();
        returnBtn.onClick.AddListener(ClickReturnBtn);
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
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].text.font = fonts[LanguageSettings.CurrentLanguage];
            texts[i].text.text = LanguageSettings.GetText(texts[i].text.name);
            texts[i].text.fontSize = texts[i].fontSize[LanguageSettings.CurrentLanguage];
        }

        // All four toggles are switched off first, so a Status that matches no preset leaves none
        // selected.
        avatarToggle01.isOn = false;
        avatarToggle02.isOn = false;
        avatarToggle03.isOn = false;
        avatarToggle04.isOn = false;

        User user = null;
        if (UserHelper.LoginType == LoginTypeStr.Phone)
        {
            // Phone login queries with 4 and WeChat login with 21; any other login type leaves
            // user null and selects the first avatar.
            user = DBHelper.DynamicQuery<User>(4);
        }
        else if (UserHelper.LoginType == LoginTypeStr.WeChat)
        {
            user = DBHelper.DynamicQuery<User>(21);
        }

        if(user != null)
        {
            if (user.Status.Equals(UrlHelper.TouXiang_01))
            {
                avatarToggle01.isOn = true;
            }
            else if (user.Status.Equals(UrlHelper.TouXiang_02))
            {
                avatarToggle02.isOn = true;
            }
            else if (user.Status.Equals(UrlHelper.TouXiang_03))
            {
                avatarToggle03.isOn = true;
            }
            else if (user.Status.Equals(UrlHelper.TouXiang_04))
            {
                avatarToggle04.isOn = true;
            }
        }
        else
        {
            avatarToggle01.isOn = true;
        }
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
        // The first toggle that is on wins, checked from 01 to 04. With none on, nothing is
        // written or sent and the view stays open.
        if (avatarToggle01.isOn)
        {
            if (UserHelper.LoginType == LoginTypeStr.Phone)
            {
                // Phone login writes the preset under 4, the same value Refresh queries with.
                DBHelper.ModifyUserTable(4, UrlHelper.TouXiang_01);
            }
            else if (UserHelper.LoginType == LoginTypeStr.WeChat)
            {
                // WeChat login first writes "1" under 19, then writes the preset under 21, which
                // Refresh queries with.
                DBHelper.ModifyUserTable(19, "1");
                DBHelper.ModifyUserTable(21, UrlHelper.TouXiang_01);
            }
            // The server update is sent for every login type, even when neither local write ran.
            SetAvatarFromWeb(UrlHelper.TouXiang_01);    // 修改头像
        }
        else if (avatarToggle02.isOn)
        {
            if (UserHelper.LoginType == LoginTypeStr.Phone)
            {
                DBHelper.ModifyUserTable(4, UrlHelper.TouXiang_02);
            }
            else if (UserHelper.LoginType == LoginTypeStr.WeChat)
            {
                DBHelper.ModifyUserTable(19, "1");
                DBHelper.ModifyUserTable(21, UrlHelper.TouXiang_02);
            }
            SetAvatarFromWeb(UrlHelper.TouXiang_02);    // 修改头像
        }
        else if (avatarToggle03.isOn)
        {
            if (UserHelper.LoginType == LoginTypeStr.Phone)
            {
                DBHelper.ModifyUserTable(4, UrlHelper.TouXiang_03);
            }
            else if (UserHelper.LoginType == LoginTypeStr.WeChat)
            {
                DBHelper.ModifyUserTable(19, "1");
                DBHelper.ModifyUserTable(21, UrlHelper.TouXiang_03);
            }
            SetAvatarFromWeb(UrlHelper.TouXiang_03);    // 修改头像
        }
        else if (avatarToggle04.isOn)
        {
            if (UserHelper.LoginType == LoginTypeStr.Phone)
            {
                DBHelper.ModifyUserTable(4, UrlHelper.TouXiang_04);
            }
            else if (UserHelper.LoginType == LoginTypeStr.WeChat)
            {
                DBHelper.ModifyUserTable(19, "1");
                DBHelper.ModifyUserTable(21, UrlHelper.TouXiang_04);
            }
            SetAvatarFromWeb(UrlHelper.TouXiang_04);    // 修改头像
        }
    }

    /// <summary>
    /// 从服务端找到头像并修改
    /// </summary>
    /// <param name="imgUrl">头像名字</param>
    private void SetAvatarFromWeb(string imgUrl)
    {
        // HeadImgUrl is set before the request so ResponseCallback can fetch from it; it changes
        // whatever the server later answers.
        UserHelper.HeadImgUrl = imgUrl;
        PostDataHelper.GenerateUpdateHeadImg(UserHelper.UserID, imgUrl);
        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.UpdateHeadImg, UrlHelper.UpdateHeadImg, ResponseCallback));
    }

    /// <summary>
    /// 服务器修改头像请求的回调
    /// </summary>
    /// <param name="msg">服务器返回数据</param>
    private void ResponseCallback(string msg)
    {
        // The reply text is not read; any response starts the sprite download from the URL just
        // chosen.
        StartCoroutine(HttpHelper.GetSprite(UserHelper.HeadImgUrl, CacheCurrentHeadImg));
    }

    /// <summary>
    /// 获取并缓存当前图片
    /// </summary>
    private void CacheCurrentHeadImg(Sprite sprite)
    {
        // The view closes only here, after the download, so views that read CurrentHeadImg in
        // Refresh get the new sprite.
        UserHelper.CurrentHeadImg = sprite;
        GoBack();   // 返回
    }
}
