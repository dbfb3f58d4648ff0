/*
 * Request fields userName, newPwd and yzm, all plain strings.
 */
using UnityEngine;

public class SendFindPwd
{
    public string userName;
    public string newPwd;
    public string yzm;
}
