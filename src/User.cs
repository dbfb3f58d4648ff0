/*
 * SimpleSQL row keyed by the int ID; WXManager reads its Status string.
 */
using SimpleSQL;

public class User
{
    [PrimaryKey()]
    public int ID { get; set; }

    public string Status { get; set; }
}
