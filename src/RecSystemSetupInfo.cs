/// <summary>
/// Result wrapper around one InfoData: content in three variants, an Img string and a type string.
/// </summary>
public class RecSystemSetupInfo
{
    public bool Flag;
    public string Message;
    public InfoData Data;
    public string StateCode;
}
public class InfoData
{
    public string Id;
    public string Content;
    public string FContent;
    public string YContent;
    public string Img;
    public string type;
}
