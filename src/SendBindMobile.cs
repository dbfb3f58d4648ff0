using UnityEngine;

/// <summary>
/// Same third-party fields as SendLoginFastNew, plus phone and verification code.
/// </summary>
public class SendBindMobile
{
    public string phone;
    public string yzm; //手机验证码
    public string loginType; //快捷登陆类型（QQ，WeiChat，SinaWeibo）
    public string identity; //第三方身份标识
    public string nickName; //第三方昵称
    public string headImg; //第三方头像
    public string YuYan; //设备语言
}
