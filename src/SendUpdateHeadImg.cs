/*
 * Request pairing a userId with a new headImg string.
 */
using UnityEngine;

public class SendUpdateHeadImg
{
    public string userId;
    public string headImg;
}
