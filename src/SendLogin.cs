/*
 * Login request: userName and pwd plus deviceToken, deviceType and YuYan strings.
 */
using UnityEngine;

public class SendLogin
{
    public string userName;
    public string pwd;
    public string deviceToken;
    public string deviceType;
    public string YuYan;
}
