/*
 * Keeps the signed-in user's profile and sound settings in static properties shared across the
 * app. The two save methods fill the profile after a login. Logout writes two rows of the local
 * user table through DBHelper, blanks the profile, and then makes the sign-off call.
 */
using UnityEngine;

/// <summary>
/// 用户帮助类
/// </summary>
public class UserHelper
{
    /// <summary>
    /// The ids start as empty strings rather than null, so PostDataHelper's KeChengList getter
    /// sends empty ids before any login.
    /// </summary>
    private static string userID = string.Empty;

    public static string UserID {
        get {
            return userID;
        }
        set {
            userID = value;
        }
    }

    private static string lastLoginID = string.Empty;
    public static string LastLoginID
    {
        get
        {
            return lastLoginID;
        }
        set
        {
            lastLoginID = value;
        }
    }
    /// <summary>
    /// 第三方登录id
    /// </summary>
    public static string ThirdPartyID { get; set; }
    /// <summary>
    /// 昵称
    /// </summary>
    public static string NickName {
        get;
        set;
    }
    /// <summary>
    /// 头像地址
    /// </summary>
    public static string HeadImgUrl {
        get;
        set;
    }
    /// <summary>
    /// 头像图片
    /// </summary>
    public static Sprite CurrentHeadImg {
        get;
        set;
    }
    /// <summary>
    /// 手机号
    /// </summary>
    public static string Phone {
        get;
        set;
    }
    /// <summary>
    /// 登录类型
    /// </summary>
    public static string LoginType {
        get;
        set;
    }

    #region 音量设置
    /// <summary>
    /// 音效
    /// </summary>
    public static bool VolumnStatus { get; set; }
    /// <summary>
    /// Act1View passes this to PlayClipAtPoint as the clip volume, which Unity expects in the range
    /// 0 to 1. As a float it starts at 0, which is silent, until something sets it.
    /// </summary>
    public static float VolumnValue { get; set; }
    /// <summary>
    /// 音乐
    /// </summary>
    public static bool MusicStatus { get; set; }
    public static float MusicValue { get; set; }
    #endregion

    /// <summary>
    /// 用户注销
    /// </summary>
    public static void Logout()
    {
        // 清空token
        DBHelper.ModifyUserTable(5, "0");
        // 关闭自动登录
        DBHelper.ModifyUserTable(1, LoginTypeStr.Visitor);
        //清除用户信息
        UserID = string.Empty;
        LastLoginID = string.Empty;
        NickName = string.Empty;
        Phone = string.Empty;
        HeadImgUrl = string.Empty;
        // This only clears the reference. The sprite and its texture are not destroyed here.
        CurrentHeadImg = null;
        ThirdPartyID = string.Empty;
        // Reset to Visitor rather than empty, so code reading it after logout sees Visitor.
        LoginType = LoginTypeStr.Visitor;
        // Runs last, so the profile is already blank when the sign-off happens.
        UmengManager.ProfileSignOff();
    }
    /// <summary>
    /// 手机登陆保存用户信息
    /// </summary>
    public static void PhoneLoginSaveUserInfo(string userId, string lastLoginId, string phone,string nickname,string headImgUrl,string loginType)
    {
        // Only sets the static properties; nothing is written to the database.
        UserID = userId;
        LastLoginID = lastLoginId;
        Phone = phone;
        NickName = nickname;
        HeadImgUrl = headImgUrl;
        LoginType = loginType;
    }
    /// <summary>
    /// 微信登陆保存用户信息
    /// </summary>
    public static void WXLoginSaveUserInfo(string userId, string lastLoginId, string phone, string nickname, string headImgUrl, string loginType)
    {
        // Makes the same six assignments as PhoneLoginSaveUserInfo, so a change to what a login
        // stores must be made in both.
        UserID = userId;
        LastLoginID = lastLoginId;
        Phone = phone;
        NickName = nickname;
        HeadImgUrl = headImgUrl;
        LoginType = loginType;
    }
}
