/// <summary>
/// Paged message-list request: a Page plus userId, lastLoginId and devicetype.
/// </summary>
public class SendMessageList
{
    public Page page;
    public string userId;
    public string lastLoginId;
    public string devicetype;
}
