/// <summary>
/// 语言 (index of LanguageSettings.CurrentLanguage)
/// </summary>
public enum LanguageEnum
{
    Chinese = 0,
    English = 1,
    Laos = 2
}
