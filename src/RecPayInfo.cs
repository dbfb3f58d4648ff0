/*
 * Order id and pay type that WechatPay posts to UrlHelper.OrderPay.
 */
using UnityEngine;

public class RecPayInfo
{
    public string orderRecId;
    public string paytype;
}
