/*
 * Request with nickName, userName, pwd, yzm and a separate Phone string.
 */
using UnityEngine;

public class SendRegister
{
    public string nickName;
    public string userName;
    public string pwd;
    public string yzm;
    public string Phone;
}
