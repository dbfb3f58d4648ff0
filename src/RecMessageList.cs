/*
 * Paged result wrapper with Total and a list of MessageData; each message has Title and Content
 * plus F- and Y-prefixed variants and an integer IsRead.
 */
using System.Collections.Generic;

public class RecMessageList
{
    public int Total;
    public bool Flag;
    public string Message;
    public List<MessageData> Data;
    public string StateCode;
}
public class MessageData
{
    public string Id;
    public string MessagesId;
    public int IsRead;
    public string Title;
    public string FTitle;
    public string YTitle;
    public string Content;
    public string FContent;
    public string YContent;
    public string CreateTime;
}
