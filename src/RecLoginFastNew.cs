/// <summary>
/// Reply types for the quick login. ResponseCallback parses RecLoginFastNew, and a Success message
/// with null Data opens the BindPhone view; RecLoginFastNew2 carries Data as a plain string.
/// </summary>
public class RecLoginFastNew
{
    public bool Flag;
    public string Message;
    public LoginFastNewData Data;
    public string StateCode;
}
public class RecLoginFastNew2
{
    public bool Flag;
    public string Message;
    public string Data;
    public string StateCode;
}
public class LoginFastNewData
{
    public string Id;
    public string UserName;
    public string HeadImg;
    public string NickName;
    public string Sex;
    public string Phone;
    public string LastLoginId;
    public string CreateTime;
    public string State;
}
