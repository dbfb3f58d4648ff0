using System.Text.RegularExpressions;

public class RegexHelper
{
    /// <summary>
    /// 手机号正则表达式
    /// </summary>
    public static readonly string MobileNumber = @"^1[3456789]\d{9}$";

    /// <summary>
    /// 验证码正则表达式
    /// </summary>
    public static readonly string SmsNumber = @"^\d{6}$";

    /// <summary>
    /// 将html去标签，使用C#编译的正则表达式（比解释快，但是第一次加载会比较慢）
    /// </summary>
    /// <param name="source">原字符串</param>
    public static readonly string HtmlRegex = "<.*?>";


    /// <summary>
    ///  将html去标签，使用C#编译的正则表达式（比解释快，但是第一次加载会比较慢）
    /// </summary>
    /// <param name="source">原字符串</param>
    /// <returns></returns>
    public static string StripTagsRegexCompiled(string source)
    {
        return new Regex(HtmlRegex, RegexOptions.Compiled).Replace(source, string.Empty);
    }

}
