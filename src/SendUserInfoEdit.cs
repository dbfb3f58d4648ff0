/*
 * Edit request: headImg and nickName plus userId, lastLoginId and devicetype.
 */
using UnityEngine;

public class SendUserInfoEdit
{
    public string headImg;
    public string nickName;
    public string userId;
    public string lastLoginId;
    public string devicetype;
}
