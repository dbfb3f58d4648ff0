using UnityEngine;

/// <summary>
/// 支付: asks the backend for the order's pay info and hands it to the Android plugin.
/// </summary>
public class PayManager : MonoBehaviour
{
    private static PayManager instance;
    public static PayManager Instance { get { return instance; } }

    /// <summary>
    /// The plugin's Java class. GetInstance receives this GameObject's name.
    /// </summary>
    public string className = "com.telbelix.xdhz12.MyPluginClass";

    AndroidJavaObject pluginObject = null;

    private void Start()
    {
        instance = this;
        AndroidJavaClass jc = new AndroidJavaClass(className);
        pluginObject = jc.CallStatic<AndroidJavaObject>("GetInstance", gameObject.name);
    }

    /// <summary>
    /// 支付订单
    /// </summary>
    public void Pay(string orderRecId, string paytype)
    {
        SendOrderPay sendOrderPay = new SendOrderPay
        {
            orderRecId = orderRecId,
            paytype = paytype
        };
        Debug.Log("调用Pay方法 : " + orderRecId + "  " + paytype);
        StartCoroutine(HttpHelper.SendRequest(sendOrderPay, UrlHelper.OrderPay, ResponseCallback));
    }

    /// <summary>
    /// 支付结果 (the plugin's answer)
    /// </summary>
    public void PayResponse(string msg)
    {
        Debug.Log("支付结果 : " + msg);
    }

    private void ResponseCallback(string msg)
    {
        RecOrderInfo rec = JsonHelper.ParseMsg<RecOrderInfo>(msg);
        if (rec.Message == MsgHelper.Success)
        {
            pluginObject.Call("Pay", rec.Data.orderinfo);
        }
        else
        {
            Debug.Log("获取支付参数失败.");
        }
    }
}
