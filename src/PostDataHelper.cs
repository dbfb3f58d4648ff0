/*
 * Holds the request bodies and URLs for server calls as static properties. Each Generate method
 * builds a new object or formatted URL from its arguments and stores it; callers later read the
 * matching property and pass it to HttpHelper.SendRequest. These are shared global values, so a
 * Generate call must come before the request that reads it, and a later call replaces the earlier
 * value. KeChengList is the exception: its getter stamps the current UserHelper ids on every read.
 * GetTimeStamp supplies the Unix time that varies the mall URL.
 */
using System;
using UnityEngine;

public class PostDataHelper
{
    /// <summary>
    /// Created eagerly so that KeChengList can be read before GenerateKeChengList runs. Until then,
    /// page and fenlei keep whatever the parameterless constructor set.
    /// </summary>
    private static SendKeChengList keChengList = new SendKeChengList();

    #region 处理发送数据
    public static SendKeChengList KeChengList {
        get {
            // Every read copies the current user and login ids into the stored object, so a
            // request uses the ids at send time, not at generation time. This changes the shared
            // instance, including one assigned through the setter.
            keChengList.userId = UserHelper.UserID;
            keChengList.lastLoginId = UserHelper.LastLoginID;
            return keChengList;
        }
        set { keChengList = value; }
    }

    /// <summary>
    /// This and the following object properties stay null until their Generate method runs.
    /// </summary>
    public static SendZiKuList ZiKuList { get; set; }
    public static SendGetyzm Getyzm { get; set; }
    public static SendRegister Register { get; set; }
    public static SendSystemSetUpInfo SystemSetUpInfo { get; set; }
    public static SendFindPwd FindPwd { get; set; }
    public static SendZiKuInfo ZiKuInfo { get; set; }
    public static SendMessageList MessageList { get; set; }
    public static SendLogin Login { get; set; }

    public static SendLoginFastNew LoginFastNew { get; set; }

    public static string Mall { get; set; }
    public static string MiniGame { get; set; }

    public static SendUserInfoEdit UserInfoEdit { get; set; }

    public static SendUpdateHeadImg UpdateHeadImg { get; set; }
    public static SendGetPumpkin GetPumpkin { get; set; }
    public static SendBindMobile BindMobile { get; set; }
    public static string ZiKuBoFangLiang { get; set; }

    /// <summary>
    /// 生成课程列表话语
    /// </summary>
    /// <param name="fenlei"></param>
    public static void GenerateKeChengList (string fenlei)
    {
        // Always uses the same Page(1, 50) arguments and the device type "android". The ids set
        // here are overwritten on every read of KeChengList anyway.
        KeChengList = new SendKeChengList
        {
            page = new Page(1,50),
            fenlei = fenlei,
            userId = UserHelper.UserID,
            lastLoginId = UserHelper.LastLoginID,
            devicetype = "android"
        };
    }

    /// <summary>
    /// 生成资库检索列表话语
    /// </summary>
    /// <param name="condition"></param>
    public static void GenerateZiKuList (string condition)
    {
        // A new search always starts from page 1. The int overload below builds later pages with
        // the same second Page argument, 30.
        ZiKuList = new SendZiKuList
        {
            page = new Page(1,30),
            hanzi = condition
        };
    }

    /// <summary>
    /// 生成资库换页话语
    /// </summary>
    /// <param name="pageIndex"></param>
    /// <returns></returns>
    public static void GenerateZiKuList (int pageIndex, string condition = "")
    {
        // With the default empty condition, hanzi is sent as an empty string. A paged search must
        // therefore pass its search text again, or the next page loses the filter.
        ZiKuList = new SendZiKuList
        {
            page = new Page(pageIndex,30),
            hanzi = condition
        };
    }

    /// <summary>
    /// 生成从服务器获取验证码话语
    /// </summary>
    /// <param name="phone"></param>
    public static void GenerateGetyzm (string phone,string type)
    {
        Getyzm = new SendGetyzm
        {
            userName = phone,
            type = type
        };
    }

    /// <summary>
    /// 生成注册的话语
    /// </summary>
    /// <param name="nickName"></param>
    /// <param name="userName"></param>
    /// <param name="phone"></param>
    /// <param name="yzm"></param>
    /// <param name="password"></param>
    public static void GenerateRegister (string nickName, string userName, string phone, string yzm, string password)
    {
        Register = new SendRegister
        {
            nickName = nickName,
            userName = userName,
            Phone = phone,
            yzm = yzm,
            pwd = password
        };
    }

    /// <summary>
    /// 生成关于我们
    /// </summary>
    /// <returns></returns>
    public static void GenerateSetUpInfo (string type)
    {
        // AboutUsView sends SystemSetUpInfo exactly as stored, so this must run before that view
        // opens.
        SystemSetUpInfo = new SendSystemSetUpInfo
        {
            type = type
        };
    }

    /// <summary>
    /// 生成找回密码的话语
    /// </summary>
    /// <param name="name"></param>
    /// <param name="pwd"></param>
    /// <param name="yzm"></param>
    public static void GenerateFindPwd (string name, string pwd, string yzm)
    {
        FindPwd = new SendFindPwd
        {
            userName = name,
            newPwd = pwd,
            yzm = yzm
        };
    }

    /// <summary>
    /// 生成一条话语资库信息的话语
    /// </summary>
    /// <param name="id"></param>
    public static void GenerateZiKuInfo (string id)
    {
        ZiKuInfo = new SendZiKuInfo
        {
            id = id
        };
    }

    /// <summary>
    /// 生成消息列表的话语
    /// </summary>
    public static void GenerateMessageList (string userId, string lastLoginId)
    {
        MessageList = new SendMessageList
        {
            page = new Page(1,50),
            userId = userId,
            lastLoginId = lastLoginId,
            devicetype = "android"
        };
    }

    /// <summary>
    /// 生成登录的话语
    /// </summary>
    /// <param name="userName"></param>
    /// <param name="pwd"></param>
    public static void GenerateLogin (string userName, string pwd,string deviceToken,string deviceType,string lang)
    {
        Login = new SendLogin
        {
            userName = userName,
            pwd = pwd,
            deviceToken = deviceToken,
            deviceType = deviceType,
            YuYan = lang
        };
    }

    public static void GenerateLoginFastNew (string loginType, string id, string nickName, string headImg,string yuyan)
    {
        LoginFastNew = new SendLoginFastNew
        {
            loginType = loginType,
            identity = id,
            nickName = nickName,
            headImg = headImg,
            YuYan = yuyan
        };
    }

    /// <summary>
    /// 生成商城的话语
    /// </summary>
    public static void GenerateMall (string userID,string yuyan)
    {
        // The arguments go into UrlHelper.Mall's placeholders in order: yuyan for {0}, userID for
        // {1}, and the timestamp in seconds for {2}, which makes each generated URL differ over
        // time.
        Mall = string.Format(UrlHelper.Mall , yuyan, userID, GetTimeStamp(true));
        // The logged timestamp is read separately, so it can be a second later than the one in the
        // URL.
        Debug.Log("timestamp : " + GetTimeStamp(true));
    }

    /// <summary>
    /// 生成小游戏话语
    /// </summary>
    /// <param name="courseID"></param>
    /// <returns></returns>
    public static void GenerateMiniGame(string courseID,string userID,string yuyan)
    {
        // The arguments fill the MiniGame placeholders as courseid, userid, then yuyan, a
        // different order from GenerateMall.
        MiniGame = string.Format(UrlHelper.MiniGame, courseID, userID, yuyan);
    }

    /// <summary>
    /// 生成用户资料编辑话语
    /// </summary>
    /// <param name="nickName"></param>
    /// <param name="userID"></param>
    /// <param name="lastLoginID"></param>
    /// <returns></returns>
    public static void GenerateUserInfoEdit (string headImg, string nickName, string userId, string lastId, string devicetype)
    {
        UserInfoEdit = new SendUserInfoEdit
        {
            headImg = headImg,
            nickName = nickName,
            userId = userId,
            lastLoginId = lastId,
            devicetype = devicetype
        };
    }

    /// <summary>
    /// 生成更换头像话语
    /// </summary>
    /// <param name="userId"></param>
    /// <param name="headImg"></param>
    /// <returns></returns>
    public static void GenerateUpdateHeadImg (string userId, string headImg)
    {
        UpdateHeadImg = new SendUpdateHeadImg
        {
            userId = userId,
            headImg = headImg
        };
    }

    /// <summary>
    /// 生成获取南瓜话语
    /// </summary>
    /// <param name="courseId"></param>
    /// <returns></returns>
    public static void GenerateGetPumpkin (string courseId)
    {
        GetPumpkin = new SendGetPumpkin
        {
            courseId = courseId
        };
    }

    /// <summary>
    /// 生成绑定手机号话语
    /// </summary>
    /// <param name="phone"></param>
    /// <param name="yzm"></param>
    /// <param name="loginType"></param>
    /// <param name="identity"></param>
    /// <param name="nickName"></param>
    /// <param name="headImg"></param>
    /// <returns></returns>
    public static void GenerateBindMobile (string phone, string yzm, string loginType, string identity, string nickName, string headImg,string yuyan)
    {
        BindMobile = new SendBindMobile
        {
            phone = phone,
            yzm = yzm,
            loginType = loginType,
            identity = identity,
            nickName = nickName,
            headImg = headImg,
            YuYan = yuyan
        };
    }

    public static void GenerateZiKuBoFangLiang(string id)
    {
        // Only the id goes into the query string. The result is a GET address for the URL-only
        // SendRequest overload, not a JSON body.
        ZiKuBoFangLiang = string.Format (UrlHelper.ZiKuBoFangLiang, id);   
    }
    #endregion


    /// <summary>
    /// 获取时间戳
    /// </summary>
    /// <param name="inSeconds"></param>
    /// <returns></returns>
    public static long GetTimeStamp (bool inSeconds = true)
    {
        // Subtracts the Unix epoch from UTC now. Subtraction ignores DateTime.Kind, so the span is
        // the Unix time.
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970,1,1,0,0,0,0);
        long ret;
        // Convert.ToInt64 rounds to the nearest whole number, with .5 going to the even neighbour,
        // so 1.6 gives 2 rather than 1.
        if (inSeconds)
            ret = Convert.ToInt64(ts.TotalSeconds);
        else
            ret = Convert.ToInt64(ts.TotalMilliseconds);
        return ret;
    }

}
