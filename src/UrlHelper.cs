using UnityEngine;

/// <summary>
/// Server must stay declared above the fields that use it. Static initialisers run in text order,
/// and an unset Server would leave paths like "/Api/v1/..." without a host.
/// </summary>
public class UrlHelper
{
    /// <summary>
    /// 服务器地址 (setting HANZI_SERVER)
    /// </summary>
    public static readonly string Server = System.Environment.GetEnvironmentVariable("HANZI_SERVER") ?? "https://api.example";
    /// <summary>
    /// 注册账户
    /// </summary>
    public static readonly string Register = Server + "/Api/v1/LoginAndRegist/Register";

    /// <summary>
    /// 账户密码登录
    /// </summary>
    public static readonly string Login = Server + "/Api/v1/LoginAndRegist/Login";
    /// <summary>
    /// 第三方及手机快捷登录
    /// </summary>
    public static readonly string LoginFastNew = Server + "/Api/v1/LoginAndRegist/LoginFastNew";
    /// <summary>
    /// 绑定手机号
    /// </summary>
    public static readonly string BindMobile = Server + "/Api/v1/LoginAndRegist/BindMobile";
    /// <summary>
    /// 获取验证码
    /// </summary>
    public static readonly string Getyzm = Server + "/Api/v1/LoginAndRegist/Getyzm";
    /// <summary>
    /// 找回密码
    /// </summary>
    public static readonly string FindPwd = Server + "/Api/v1/LoginAndRegist/FindPwd";
    /// <summary>
    /// 重置密码
    /// </summary>
    public static readonly string ResetNewPwd = Server + "/Api/v1/LoginAndRegist/ResetNewPwd";
    /// <summary>
    /// 用户信息修改
    /// </summary>
    public static readonly string UserInfoEdit = Server + "/Api/v1/User/UserInfoEdit";
    /// <summary>
    /// 课程菜单列表
    /// </summary>
    public static readonly string KeChengList = Server + "/Api/v1/KeCheng/KeChengList";
    /// <summary>
    /// Banner列表
    /// </summary>
    public static readonly string BannerList = Server + "/Api/v1/Banner/BannerList";
    /// <summary>
    /// 资库列表
    /// </summary>
    public static readonly string ZiKuList = Server + "/Api/v1/ZiKu/ZiKuList";
    /// <summary>
    /// 资库信息
    /// </summary>
    public static readonly string ZiKuInfo = Server + "/Api/v1/ZiKu/ZiKuInfo";
    /// <summary>
    /// 订单支付
    /// </summary>
    public static readonly string OrderPay = Server + "/Api/v1/Order/OrderPay";
    /// <summary>
    /// 小游戏
    /// </summary>
    public static readonly string MiniGame = "https://game.example/?courseid={0}&userid={1}&yuyan={2}";
    /// <summary>
    /// 商城
    /// </summary>
    public static readonly string Mall = Server + "/HTML/index.html?yuyan={0}&userid={1}&randomValue={2}";
    /// <summary>
    /// 关于我们
    /// </summary>
    public static readonly string SystemSetUpInfo = Server + "/Api/v1/SystemSetUps/SystemSetUpInfo";
    /// <summary>
    /// 消息列表
    /// </summary>
    public static readonly string MessageList = Server + "/Api/v1/User/MessageList";
    /// <summary>
    /// 消息列表(点击购买列表中获取订单的消息列表)
    /// </summary>
    public static readonly string OrderMessageList = Server + "/Api/v1/User/OrderMessageList";
    /// <summary>
    /// 消息已读
    /// </summary>
    public static readonly string MessageDetail = Server + "/Api/v1/User/MessageDetail";

    /// <summary>
    /// 分期订单支付
    /// </summary>
    public static readonly string OrderPlanPay = Server + "/Api/v1/Order/OrderPlanPay";

    /// <summary>
    /// 更改头像
    /// </summary>
    public static readonly string UpdateHeadImg = Server + "/Api/v1/User/UpdateHeadImg";

    #region 头像地址
    /// <summary>
    /// 头像1地址
    /// </summary>
    public static readonly string TouXiang_01 = Server + "/img/touxiang_01.png";
    /// <summary>
    /// 头像2地址
    /// </summary>
    public static readonly string TouXiang_02 = Server + "/img/touxiang_02.png";
    /// <summary>
    /// 头像3地址
    /// </summary>
    public static readonly string TouXiang_03 = Server + "/img/touxiang_03.png";
    /// <summary>
    /// 头像4地址
    /// </summary>
    public static readonly string TouXiang_04 = Server + "/img/touxiang_04.png";

    #endregion

    #region 小游戏
    /// <summary>
    /// 获取南瓜
    /// </summary>
    public static readonly string GetPumpkin = Server + "/Api/v1/Game/GetPumpkin";
    #endregion

    #region 客服相关
    /// <summary>
    /// 官方联系方式
    /// </summary>
    public static readonly string OfficialPhone = Server + "/Api/v1/User/OfficialPhone";
    #endregion

    /// <summary>
    /// Independent of Server, so changing Server does not move this page.
    /// </summary>
    public static readonly string WXShareWebPage = "http://app.example/app/index.html";

    /// <summary>
    /// 资库播放量
    /// </summary>
    public static readonly string ZiKuBoFangLiang = Server+ "/api/v1/ZiKu/ZiKuBoFangLiang?id={0}";
}
