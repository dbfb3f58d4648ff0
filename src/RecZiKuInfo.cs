/*
 * Result wrapper around a single ZiKuData, the element type of RecZiKuList.
 */
using UnityEngine;

public class RecZiKuInfo
{
    public int Total;
    public bool Flag;
    public string Message;
    public ZiKuData Data;
    public string StateCode;
}
