using UnityEngine;

/// <summary>
/// 多语言设置. Index 0 is simplified Chinese (CN), 1 English (EN), 2 traditional Chinese (TW).
/// </summary>
public class LanguageSettings
{
    private static readonly string[] codes = { "CN", "EN", "TW" };

    /// <summary>
    /// 当前语言, initialised from the device language.
    /// </summary>
    public static int CurrentLanguage { get; set; } = FromDevice(Application.systemLanguage);

    private static int FromDevice(SystemLanguage language)
    {
        switch (language)
        {
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
                return (int)EnumLanguage.JianTi;
            case SystemLanguage.ChineseTraditional:
                return (int)EnumLanguage.FanTi;
            default:
                return (int)EnumLanguage.English;
        }
    }

    /// <summary>
    /// 获取多语言文本: the row of the static table SimplifiedChinese with this ID, in the current language.
    /// </summary>
    public static string GetText(string id)
    {
        SimplifiedChinese row = null;
        try
        {
            bool moreToCome;
            row = DBHelper.StaticDb.QueryFirstRecord<SimplifiedChinese>(out moreToCome, "select * from SimplifiedChinese where ID = ?", id);
        }
        catch (System.Exception e)
        {
            Debug.Log("StaticDb.Query error from table : SimplifiedChinese  message : " + e.Message);
        }
        if (row == null)
        {
            return id;
        }
        switch (CurrentLanguage)
        {
            case (int)EnumLanguage.English:
                return row.EN;
            case (int)EnumLanguage.FanTi:
                return row.TW;
            default:
                return row.CN;
        }
    }

    /// <summary>
    /// 发送给服务器的语言代码
    /// </summary>
    public static string GetLanguage()
    {
        return codes[CurrentLanguage];
    }
}
