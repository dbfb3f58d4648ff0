/*
 * Request body holding a single id string.
 */
using UnityEngine;

public class SendZiKuInfo
{
    public string id;
}
