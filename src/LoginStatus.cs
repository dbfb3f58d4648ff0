using UnityEngine;

/// <summary>
/// 登录状态: stores a login in the local user table and rebuilds, from the stored rows, the request
/// that Home sends for the automatic login.
/// Rows: 1 login type, 2 phone account, 3 password, 4 phone avatar, 5 logged in, 10 WeChat identity,
/// 11 phone nickname, 12 WeChat nickname.
/// </summary>
public class LoginStatus
{
    /// <summary>
    /// 手机登录成功
    /// </summary>
    public static void LoginSuccess(string loginType, string userId, string nickName, string headImg, string phone, string password)
    {
        DBHelper.ModifyUserTable(1, loginType);
        DBHelper.ModifyUserTable(2, phone);
        DBHelper.ModifyUserTable(3, password);
        DBHelper.ModifyUserTable(4, headImg);
        DBHelper.ModifyUserTable(5, "1");
        DBHelper.ModifyUserTable(11, nickName);
        RestoreLogin();
    }

    /// <summary>
    /// 第三方登录成功
    /// </summary>
    public static void ThirdPartyLoginSuccess(string loginType, string userId, string nickName, string headImg, string phone, string thirdPartyId)
    {
        DBHelper.ModifyUserTable(1, loginType);
        DBHelper.ModifyUserTable(5, "1");
        DBHelper.ModifyUserTable(10, thirdPartyId);
        DBHelper.ModifyUserTable(12, nickName);
        RestoreLogin();
    }

    /// <summary>
    /// 根据本地记录生成自动登录话语
    /// </summary>
    public static void RestoreLogin()
    {
        User loginType = DBHelper.DynamicQuery<User>(1);
        if (loginType == null)
        {
            return;
        }
        if (loginType.Status == LoginTypeStr.Phone)
        {
            PostDataHelper.GenerateLogin(Row(2), Row(3), SystemInfo.deviceUniqueIdentifier, "android", LanguageSettings.GetLanguage());
        }
        else if (loginType.Status == LoginTypeStr.WeChat)
        {
            string nickName = Row(20) == "1" ? Row(22) : Row(12);
            string headImg = Row(19) == "1" ? Row(21) : string.Empty;
            PostDataHelper.GenerateLoginFastNew("WX", Row(10), nickName, headImg, LanguageSettings.GetLanguage());
        }
    }

    private static string Row(int id)
    {
        User user = DBHelper.DynamicQuery<User>(id);
        return user == null ? string.Empty : user.Status;
    }
}
