/*
 * Result wrapper whose Data is a single string rather than an object.
 */
using UnityEngine;

public class RecGetyzm
{
    public bool Flag;
    public string Message;
    public string Data;
    public string StateCode;
}
