/*
 * Request pairing a userName with a type string.
 */
using UnityEngine;

public class SendGetyzm
{
    public string userName;
    public string type;
}
