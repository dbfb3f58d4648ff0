/*
 * Token reply that Json_Access_Token parses; only access_token and openid are read there.
 */
using System;

public class RecAccessToken
{
    public string access_token;
    public Int32 expires_in;
    public string refresh_token;
    public string openid;
    public string scope;
}
