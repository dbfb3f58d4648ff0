/// <summary>
/// Result wrapper around one LoginData record; LoginData has the fields of LoginFastNewData except
/// Sex and State.
/// </summary>
public class RecLogin
{
    public bool Flag;
    public string Message;
    public LoginData Data;
    public string StateCode;
}
public class LoginData
{
    public string Id;
    public string UserName;
    public string HeadImg;
    public string NickName;
    public string Phone;
    public string LastLoginId;
    public string CreateTime;
}
