/// <summary>
/// Result codes the server sends in the Message field of a response. They are strings, so compare
/// them as strings, as in response.Message == MsgHelper.Success.
/// </summary>
public class MsgHelper
{
    /// <summary>
    /// 成功
    /// </summary>
    public static readonly string Success = "1001";
    /// <summary>
    /// 用户名或密码错误
    /// </summary>
    public static readonly string UserNameOrPwdError = "1002";
    /// <summary>
    /// 参数错误
    /// </summary>
    public static readonly string ParaError = "1003";
    /// <summary>
    /// 用户不存在
    /// </summary>
    public static readonly string NotFoundUser = "1004";
    /// <summary>
    /// 重复注册
    /// </summary>
    public static readonly string ChongFuZhuCe = "1006";
    /// <summary>
    /// 该手机号未注册
    /// </summary>
    public static readonly string GaiShouJiHaoWeiZhuCe = "1011";
    /// <summary>
    /// 短信超过上限
    /// </summary>
    public static readonly string DuanXinChaoGuoShangXian = "1013";
    /// <summary>
    /// 验证码为空
    /// </summary>
    public const string VeriCodeIsEmpty = "1015";
    /// <summary>
    /// 验证码已过期
    /// </summary>
    public const string VeriCodeTimeout = "1016";
    /// <summary>
    /// 手机验证码错误
    /// </summary>
    public const string VeriCodeError = "1017";
    /// <summary>
    /// 用户不存在请使用手机快捷登陆
    /// </summary>
    public static readonly string UserNotRegister= "1029";
}
