/*
 * Request naming one messageId plus userId, lastLoginId and devicetype.
 */
using UnityEngine;

public class SendMessageDetail
{
    public string messageId;
    public string userId;
    public string lastLoginId;
    public string devicetype;
}
