/*
 * SimpleSQL table row keyed by the string ID, with CN, EN and TW text columns.
 */
using SimpleSQL;

public class SimplifiedChinese
{
    [PrimaryKey()]
    public string ID { get; set; }

    public string CN { get; set; }

    public string EN { get; set; }

    public string TW { get; set; }
}
