/*
 * Request body holding a single type string.
 */
using UnityEngine;

public class SendSystemSetUpInfo
{
    public string type;
}
