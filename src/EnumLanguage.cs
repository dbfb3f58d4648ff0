/// <summary>
/// 简体 / 英文 / 繁体 (index of LanguageSettings.CurrentLanguage)
/// </summary>
public enum EnumLanguage
{
    JianTi = 0,
    English = 1,
    FanTi = 2
}
