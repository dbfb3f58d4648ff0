/// <summary>
/// 登录类型, stored in row 1 of the user table.
/// </summary>
public class LoginTypeStr
{
    public const string Visitor = "1";
    public const string Phone = "2";
    public const string WeChat = "3";
}
