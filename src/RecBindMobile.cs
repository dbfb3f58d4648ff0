/*
 * Result wrapper with Flag, Message and StateCode around one BindData user record; BindData has
 * the same fields as LoginFastNewData.
 */
using UnityEngine;

public class RecBindMobile
{
    public bool Flag;
    public string Message;
    public BindData Data;
    public string StateCode;
}
public class BindData
{
    public string State;
    public string Id;
    public string UserName;
    public string HeadImg;
    public string NickName;
    public string Sex;
    public string Phone;
    public string LastLoginId;
    public string CreateTime;
}
