/// <summary>
/// 消息缓存: the message a MessageItem hands to MessageDetailView.
/// </summary>
public class MessageCache
{
    public static string Title { get; set; }
    public static string SystemTitle { get; set; }
    public static string Content { get; set; }
    public static bool IsOrderMessage { get; set; }
}
