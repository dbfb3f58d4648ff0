using UnityEngine;

/// <summary>
/// Android 原生功能: calls on the Android plugin.
/// </summary>
public class AndroidManager : MonoBehaviour
{
    private static AndroidManager instance;
    public static AndroidManager Instance { get { return instance; } }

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
    /// 拨打电话
    /// </summary>
    public void CallPhone(string number)
    {
        pluginObject.Call("CallPhone", number);
    }
}
