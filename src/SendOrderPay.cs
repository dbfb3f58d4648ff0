/*
 * Same two string fields as RecPayInfo: orderRecId and paytype.
 */
using UnityEngine;

public class SendOrderPay
{
    public string orderRecId;
    public string paytype;
}
