/*
 * Payment-parameter reply parsed by ResponseCallbackByPay; all seven WXPayPara fields are strings,
 * timestamp included, and six of them go to the plugin.
 */
using UnityEngine;

public class RecWXPayPara
{
    public int Total;
    public bool Flag;
    public string Message;
    public WXPayPara Data;
    public string StateCode;
}
public class WXPayPara
{
    public string appid;
    public string partnerid;
    public string prepayid;
    public string package;
    public string noncestr;
    public string timestamp;
    public string sign;
}
