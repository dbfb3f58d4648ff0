/*
 * Five quick-login fields; GenerateLoginFastNew receives five matching values in the same order.
 */
using UnityEngine;

public class SendLoginFastNew
{
    public string loginType;
    public string identity;
    public string nickName;
    public string headImg;
    public string YuYan;
}
