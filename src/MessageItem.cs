/*
 * Shows one message. An order message shows its title; a system message shows its content decoded
 * by JsonHelper.Unicode2String. Title and Content choose the English or traditional field, or fall
 * back to the simplified one. A click copies the message into MessageCache, opens MessageDetail
 * and starts the read request on that view.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 消息条目: a system or order message in the current language; clicking it marks it read on the
/// server and opens its detail.
/// </summary>
public class MessageItem : MonoBehaviour
{
    [SerializeField] private Text title;        // 标题
    [SerializeField] private Text time;         // 时间
    [SerializeField] private GameObject unread; // 未读标识
    [SerializeField] private Button itemBtn;    // 条目按钮

    private MessageData message;
    private bool isOrder;

    public void Set(MessageData data, bool isOrderMessage)
    {
        message = data;
        isOrder = isOrderMessage;
        title.text = isOrder ? Title() : JsonHelper.Unicode2String(Content());
        time.text = data.CreateTime;
        // An IsRead of 0 shows the unread mark; any other value hides it.
        unread.SetActive(data.IsRead == 0);
        itemBtn.onClick.AddListener(ClickItemBtn);
    }

    private string Title()
    {
        switch (LanguageSettings.CurrentLanguage)
        {
            case (int)EnumLanguage.English:
                return message.YTitle;
            case (int)EnumLanguage.FanTi:
                return message.FTitle;
            default:
                return message.Title;
        }
    }

    private string Content()
    {
        switch (LanguageSettings.CurrentLanguage)
        {
            case (int)EnumLanguage.English:
                return message.YContent;
            case (int)EnumLanguage.FanTi:
                return message.FContent;
            default:
                return message.Content;
        }
    }

    private void ClickItemBtn()
    {
        MessageCache.Title = Title();
        // The detail's system title is filled with the creation time, not with a title.
        MessageCache.SystemTitle = message.CreateTime;
        // The content is decoded here for both kinds of message, although the list shows decoded
        // content only for system messages.
        MessageCache.Content = JsonHelper.Unicode2String(Content());
        MessageCache.IsOrderMessage = isOrder;

        SendMessageDetail detail = new SendMessageDetail
        {
            messageId = message.Id,
            userId = UserHelper.UserID,
            lastLoginId = UserHelper.LastLoginID,
            devicetype = "android"
        };
        View.OpenViewInStack(ViewIndex.MessageDetail);
        // The list closes under the detail, so the detail view runs the request.
        View.ViewDic[ViewIndex.MessageDetail].StartCoroutine(HttpHelper.SendRequest(detail, UrlHelper.MessageDetail, null));
    }
}
