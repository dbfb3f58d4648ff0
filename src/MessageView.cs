/*
 * Shows two server-fed lists, system messages and order messages, in the active language. Each
 * Open runs Refresh, which relocalizes the static texts, builds one message-list request from the
 * user and login IDs, and sends it to two URLs. Each reply lands in its own callback. The callback
 * clears that list's parent, parses the reply and instantiates one messageItem per entry that has
 * text for the current language. A placeholder image is shown for a list whose reply has a null
 * Message and no entries.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 消息
/// </summary>
public class MessageView : View
{
    [SerializeField]
    private Button returnBtn;   // 返回按钮

    [SerializeField]
    private GameObject messageItem; // 消息物体

    [SerializeField]
    private Transform systemMessageParent;  // 系统消息父物体

    [SerializeField]
    private Transform orderMessageParent;   // 订单消息父物体

    [SerializeField]
    private GameObject noSystemDataImage;   // 没有系统消息图标

    [SerializeField]
    private GameObject noOrderDataImage;    // 没有订单消息图标

    /// <summary>
    /// Each TextExtra pairs a Text, whose GameObject name is the localization key, with
    /// per-language font sizes indexed by LanguageSettings.CurrentLanguage.
    /// </summary>
    [SerializeField]
    private TextExtra[] texts;  // 需要进行多语言改变的文本

    protected override void Awake()
    {
        base.Awake();
        returnBtn.onClick.AddListener(ClickReturnBtn);
    }

    protected override void Open(bool isRefresh = true)
    {
        gameObject.SetActive(true);
        Refresh();
    }

    protected override void Close()
    {
        gameObject.SetActive(false);
    }

    protected override void Refresh()
    {
        // Font, string and size are all indexed by CurrentLanguage, so fonts and each fontSize
        // array need an entry for every language value in use.
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].text.font = fonts[LanguageSettings.CurrentLanguage];
            texts[i].text.text = LanguageSettings.GetText(texts[i].text.name);
            texts[i].text.fontSize = texts[i].fontSize[LanguageSettings.CurrentLanguage];
        }

        // The same generated post data serves both requests; only the URL and the callback differ.
        PostDataHelper.GenerateMessageList(UserHelper.UserID, UserHelper.LastLoginID); 
        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.MessageList, UrlHelper.MessageList, ResponseCallback));
        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.MessageList, UrlHelper.OrderMessageList, OrderResponseCallback));

        // Both placeholders start hidden; a callback turns its own placeholder back on only when
        // that reply has zero entries.
        noSystemDataImage.SetActive(false);
        noOrderDataImage.SetActive(false);
    }

    protected override void GoBack()
    {
        CloseView();    // 返回
    }

    /// <summary>
    /// 点击返回按钮
    /// </summary>
    private void ClickReturnBtn()
    {
        GoBack();   // 返回
    }

    /// <summary>
    /// 服务器通知消息请求响应回调
    /// </summary>
    /// <param name="msg">服务器返回数据</param>
    private void ResponseCallback(string msg)
    {
        // Destroy is deferred to the end of the frame, so childCount and the child indices stay
        // fixed during this loop and each old item is queued for removal.
        for (int i = 0; i < systemMessageParent.childCount; i++)
        {
            Destroy(systemMessageParent.GetChild(i)
                .gameObject);
        }

        RecMessageList rec = JsonHelper.ParseMsg<RecMessageList>(msg);  // 解析数据
        // Entries are built only when Message is null; a reply carrying any Message leaves the
        // list empty and the placeholder hidden.
        if (rec.Message == null)    // 判断数据返回状态
        {
            for (int i = 0; i < rec.Data.Count; i++)    // 根据返回数据条目创建消息
            {
                // Languages 0, 1 and 2 read Content, YContent and FContent. Entries with empty
                // text for the active language are skipped.
                switch (LanguageSettings.CurrentLanguage)
                {
                    case (int)EnumLanguage.JianTi:
                        if (!string.IsNullOrEmpty(rec.Data[i].Content))
                        {
                            // The false flag marks a system entry; OrderResponseCallback passes
                            // true for the same prefab.
                            Instantiate(messageItem, systemMessageParent).GetComponent<MessageItem>().
                                Set(rec.Data[i], false);
                        }
                        break;
                    case (int)EnumLanguage.English:
                        if (!string.IsNullOrEmpty(rec.Data[i].YContent))
                        {
                            Instantiate(messageItem, systemMessageParent).GetComponent<MessageItem>().
                                Set(rec.Data[i], false);
                        }
                        break;
                    case (int)EnumLanguage.FanTi:
                        if (!string.IsNullOrEmpty(rec.Data[i].FContent))
                        {
                            Instantiate(messageItem, systemMessageParent).GetComponent<MessageItem>().
                                Set(rec.Data[i], false);
                        }
                        break;
                }
            }

            // The placeholder depends on the raw count, so a reply whose entries all lack text in
            // the current language shows neither items nor the image. Example: two entries with
            // only Content, viewed in English, give zero items and no image.
            if (rec.Data.Count == 0)    // 没有消息数据
            {
                noSystemDataImage.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 服务器订单消息请求响应回调
    /// </summary>
    /// <param name="msg">服务器返回数据</param>
    private void OrderResponseCallback(string msg)
    {
        // Clears the order list with the same deferred Destroy as the system list.
        for (int i = 0; i < orderMessageParent.childCount; i++)
        {
            Destroy(orderMessageParent.GetChild(i)
                .gameObject);
        }

        RecMessageList rec = JsonHelper.ParseMsg<RecMessageList>(msg);  // 解析数据
        if (rec.Message == null)    // 判断数据返回状态
        {
            for (int i = 0; i < rec.Data.Count; i++)    // 根据返回数据条目创建消息
            {
                Debug.Log("count : " + rec.Data.Count);
                // Order entries are filtered by title rather than by content: JianTi and FanTi
                // both test Title, and English tests YTitle.
                switch (LanguageSettings.CurrentLanguage)
                {
                    case (int)EnumLanguage.JianTi:
                        if (!string.IsNullOrEmpty(rec.Data[i].Title))
                        {
                            Instantiate(messageItem, orderMessageParent).GetComponent<MessageItem>().Set(rec.Data[i], true);
                        }
                        break;
                    case (int)EnumLanguage.English:
                        Debug.Log("s");
                        if (!string.IsNullOrEmpty(rec.Data[i].YTitle))
                        {
                            Debug.Log("sss : " + rec.Data[i].YContent);
                            Instantiate(messageItem, orderMessageParent).GetComponent<MessageItem>().Set(rec.Data[i], true);
                        }
                        break;
                    case (int)EnumLanguage.FanTi:
                        if (!string.IsNullOrEmpty(rec.Data[i].Title))
                        {
                            Instantiate(messageItem, orderMessageParent).GetComponent<MessageItem>().Set(rec.Data[i], true);
                        }
                        break;
                }
               
            }

            if (rec.Data.Count == 0)   // 没有消息数据
            {
                noOrderDataImage.SetActive(true);
            }
        }
    }
}
