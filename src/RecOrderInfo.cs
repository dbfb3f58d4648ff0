/*
 * Result wrapper whose Data object holds a single orderinfo string.
 */
using UnityEngine;

public class RecOrderInfo
{
    public int Total;
    public bool Flag;
    public string Message;
    public OrderInfo Data;
    public string StateCode;
}
public class OrderInfo
{
    public string orderinfo;
}
