/*
 * Result wrapper around one PhoneData record holding Id, Phone and CreateTime.
 */
using UnityEngine;

public class RecOfficialPhone
{
    public bool Flag;
    public string Message;
    public PhoneData Data;
    public string StateCode;
}
public class PhoneData
{
    public string Id;
    public string Phone;
    public string CreateTime;
}
