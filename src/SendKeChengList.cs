/*
 * List request with a Page plus fenlei, userId, lastLoginId and devicetype.
 */
using UnityEngine;

public class SendKeChengList
{
    public Page page;
    public string fenlei;
    public string userId;
    public string lastLoginId;
    public string devicetype;
}
