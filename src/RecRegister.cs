/*
 * Result wrapper around UserData, which holds only UserId and LastLoginId.
 */
using UnityEngine;

public class RecRegister
{
    public bool Flag;
    public string Message;
    public UserData Data;
    public string StateCode;
}
public class UserData
{
    public string UserId;
    public string LastLoginId;
}
