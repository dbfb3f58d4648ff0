// Stand-in for Unity's Android bridge (AndroidJavaClass/AndroidJavaObject) and for the app's Java plugin
// class behind it. Not Android: the plugin answers as the device would when nothing is paid. WeChat login
// hands out an access token for the identity in the setting WX_OPENID, which the server stand-in's
// /sns/userinfo accepts; a share succeeds; every payment answers unpaid; a phone call is only logged.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal object target;

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("[Android] " + methodName + "(" + string.Join(", ", args.Select(a => a is byte[] b ? "byte[" + b.Length + "]" : a)) + ")");
            var method = target.GetType().GetMethod(methodName);
            if (method == null) throw new Exception("java.lang.NoSuchMethodError: " + methodName);
            method.Invoke(target, args);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        private static readonly Dictionary<string, Func<string, object>> plugins = new Dictionary<string, Func<string, object>>
        {
            { "com.telbelix.xdhz12.MyPluginClass", goName => new MyPluginClass(goName) },
        };

        private readonly string className;

        public AndroidJavaClass(string className) { this.className = className; }

        public T CallStatic<T>(string methodName, params object[] args) where T : AndroidJavaObject, new()
        {
            if (methodName != "GetInstance" || !plugins.TryGetValue(className, out var create))
                throw new Exception("java.lang.ClassNotFoundException: " + className + "." + methodName);
            return new T { target = create((string)args[0]) };
        }
    }

    /// <summary>The app's Java plugin: it answers by UnitySendMessage to the object that got it.</summary>
    public class MyPluginClass
    {
        private readonly string goName;

        public MyPluginClass(string goName) { this.goName = goName; }

        private void Answer(string method, string message)
        {
            EngineHost.Post(() => GameObject.Find(goName)?.SendMessage(method, message));
        }

        public void WechatLogin()
        {
            string openId = Environment.GetEnvironmentVariable("WX_OPENID") ?? "wx-openid-0001";
            Answer("Json_Access_Token", "{\"access_token\":\"token-" + openId + "\",\"expires_in\":7200,\"refresh_token\":\"refresh-" + openId
                + "\",\"openid\":\"" + openId + "\",\"scope\":\"snsapi_userinfo\"}");
        }

        public void ShareWebPage(int scene, string url, string title, string content, byte[] thumb) { Answer("WXResponse", "分享成功"); }

        public void WechatPay(string partnerId, string prepayId, string package, string nonceStr, string timeStamp, string sign) { Answer("WXResponse", "支付失败"); }

        public void Pay(string orderInfo) { Answer("PayResponse", "支付失败"); }

        public void CallPhone(string number) { Debug.Log("[Android] dialling " + number); }
    }
}
