/*
 * Turns server JSON into objects with LitJson and cleans rich text that comes back from the
 * server. Unicode2String unescapes the text, HTML-decodes it and strips tags to leave plain text.
 * The two CalculateRow overloads estimate how many display rows a text needs by splitting on the
 * newline separator after the same unescaping. The wider overload also decodes and strips tags
 * first, so markup does not count as characters.
 */
using LitJson;
using UnityEngine;

public class JsonHelper
{
    /// <summary>
    /// Only "\n" splits rows. A "\r\n" pair still splits, but its "\r" remains and counts as a
    /// character of the earlier line.
    /// </summary>
    private static string[] lineSeparators = new string[] { "\n" };

    public static T ParseMsg<T>(string msg) where T : class
    {
        // LitJson maps JSON members onto the members of T by name. Malformed JSON throws instead
        // of returning null, and callers such as AboutUsView do not catch it.
        return JsonMapper.ToObject<T>(msg);
    }

    /// <summary>
    /// Each row pairs an entity name with a number string.
    /// </summary>
    private static string[,] BASIC_ARRAY = { { "quot", "34" }, { "amp", "38" }, { "lt", "60" }, { "gt", "62" } };

    private static string[,] HTML40_ARRAY ={ { "fnof", "402" }, { "Alpha", "913" }, { "Beta", "914" }, { "Gamma", "915" }, { "Delta", "916" }, 
        { "Epsilon", "917" }, { "Zeta", "918" }, { "Eta", "919" }, 
        { "Theta", "920" }, { "Iota", "921" }, { "Kappa", "922" }, { "Lambda", "923" }, { "Mu", "924" }, { "Nu", "925" }, 
        { "Xi", "926" }, { "Omicron", "927" }, { "Pi", "928" }, { "Rho", "929" }, { "Sigma", "931" }, { "Tau", "932" }, { "Upsilon", "933" }, { "Phi", "934" }, 
        { "Chi", "935" }, { "Psi", "936" }, { "Omega", "937" }, { "alpha", "945" }, { "beta", "946" }, { "gamma", "947" }, { "delta", "948" }, { "epsilon", "949" }, 
        { "zeta", "950" }, { "eta", "951" }, { "theta", "952" }, { "iota", "953" }, { "kappa", "954" }, { "lambda", "955" }, { "mu", "956" }, { "nu", "957" }, 
        { "xi", "958" }, { "omicron", "959" }, { "pi", "960" }, { "rho", "961" }, { "sigmaf", "962" }, { "sigma", "963" }, { "tau", "964" }, { "upsilon", "965" }, 
        { "phi", "966" }, { "chi", "967" }, { "psi", "968" }, { "omega", "969" }, { "thetasym", "977" }, { "upsih", "978" }, { "piv", "982" }, { "bull", "8226" }, 
        { "hellip", "8230" }, { "prime", "8242" }, { "Prime", "8243" }, { "oline", "8254" }, { "frasl", "8260" }, { "weierp", "8472" }, { "image", "8465" }, { 
            "real", "8476" }, { "trade", "8482" }, { "alefsym", "8501" }, { "larr", "8592" }, { "uarr", "8593" }, 
        { "rarr", "8594" }, { "darr", "8595" }, { "harr", "8596" }, { "crarr", "8629" }, { "lArr", "8656" }, { "uArr", "8657" }, { "rArr", "8658" }, { "dArr", "8659" }, 
        { "hArr", "8660" }, { "forall", "8704" }, { "part", "8706" }, { "exist", "8707" }, { "empty", "8709" }, { "nabla", "8711" }, { "isin", "8712" }, { "notin", "8713" }, 
        { "ni", "8715" }, { "prod", "8719" }, { "sum", "8721" }, { "minus", "8722" }, { "lowast", "8727" }, { "radic", "8730" }, { "prop", "8733" }, { "infin", "8734" }, 
        { "ang", "8736" }, { "and", "8743" }, { "or", "8744" }, { "cap", "8745" }, { "cup", "8746" }, { "int", "8747" }, { "there4", "8756" }, { "sim", "8764" }, { "cong", "8773" }, 
        { "asymp", "8776" }, { "ne", "8800" }, { "equiv", "8801" }, { "le", "8804" }, { "ge", "8805" }, { "sub", "8834" }, { "sup", "8835" }, { "sube", "8838" }, { "supe", "8839" }, 
        { "oplus", "8853" }, { "otimes", "8855" }, { "perp", "8869" }, { "sdot", "8901" }, { "lceil", "8968" }, { "rceil", "8969" }, { "lfloor", "8970" }, { "rfloor", "8971" }, { "lang", "9001" }, 
        { "rang", "9002" }, { "loz", "9674" }, { "spades", "9824" }, { "clubs", "9827" }, { "hearts", "9829" }, { "diams", "9830" }, { "OElig", "338" }, { "oelig", "339" }, { "Scaron", "352" }, 
        { "scaron", "353" }, { "Yuml", "376" }, { "circ", "710" }, { "tilde", "732" }, { "ensp", "8194" }, { "emsp", "8195" }, { "thinsp", "8201" }, { "zwnj", "8204" }, { "zwj", "8205" }, { "lrm", 
            "8206" }, { "rlm", "8207" }, { "ndash", "8211" }, { "mdash", "8212" }, { "lsquo", "8216" }, { "rsquo", "8217" }, { "sbquo", "8218" }, { "ldquo", "8220" }, { "rdquo", "8221" }, 
        { "bdquo", "8222" }, { "dagger", "8224" }, { "Dagger", "8225" }, { "permil", "8240" }, { "lsaquo", "8249" }, { "rsaquo", "8250" }, { "euro", "8364" } };

    public static string Unicode2String(string str)
    {
        // Regex.Unescape first turns escape sequences such as "\\n" into real characters. A null
        // str throws ArgumentNullException, and an unrecognized escape throws ArgumentException.
        str = System.Text.RegularExpressions.Regex.Unescape(str);///转义字符
        // HtmlDecode turns named and numeric entities into characters. The replacements below then
        // act only on what is left.
        str = System.Web.HttpUtility.HtmlDecode(str); //解码
        str = str.Replace("&aacute;", "á");
        str = str.Replace("&agrave;", "à");
        str = str.Replace("&eacute;", "é");
        str = str.Replace("&egrave;", "è");
        str = str.Replace("&iacute;", "í");
        str = str.Replace("&igrave;", "ì");
        str = str.Replace("&oacute;", "ó");
        str = str.Replace("&ograve;", "ò");
        str = str.Replace("&uacute;", "ú");
        str = str.Replace("&ugrave;", "ù");
        str = str.Replace("&uuml;", "ü");
        // Paragraph and <br /> tags are removed rather than turned into newlines, so those breaks
        // disappear from the result.
        str = str.Replace("<p>", "");
        str = str.Replace("</p>", "");         //替换回车
        str = str.Replace("<br />", "");         //替换回车
        // Any remaining <...> tag is removed by the non-greedy pattern, so "a<b>c</b>" becomes
        // "ac".
        str = RegexHelper.StripTagsRegexCompiled(str);  ///去除HTML标记
        return str;
    }
    /// <summary>
    /// 计算乱码文本的行数
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static int CalculateRow(string str)
    {
        // Counts newline-separated pieces with no wrapping. "a\nb\n" gives 3, because a trailing
        // newline leaves an empty last piece, and an empty string gives 1.
        str = System.Text.RegularExpressions.Regex.Unescape(str);

        string[] strArray = str.Split(lineSeparators, System.StringSplitOptions.None);

        return strArray.Length;
    }
    /// <summary>
    /// 计算解码文本的行数(每行chaCount个字)
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static int CalculateRow(string str, int chaCount)
    {
        // Decoding and tag stripping come first, so the per-line character counts reflect the
        // visible text. Paragraph and <br /> tags fall to the tag pattern here, so, unlike in
        // Unicode2String, only the newlines already in the text split rows.
        str = System.Text.RegularExpressions.Regex.Unescape(str);
        str = System.Web.HttpUtility.HtmlDecode(str); //解码
        str = RegexHelper.StripTagsRegexCompiled(str);
        string[] strArray = str.Split(lineSeparators, System.StringSplitOptions.None);

        int extraRow = 0;
        for (int i = 0; i < strArray.Length; i++)
        {
            // Each line adds a row for every chaCount characters past its first row. With chaCount 10,
            // lines of 25 and 3 characters give 2 + 2 + 0 = 4. A 20-character line counts as 2 rows.
            // A chaCount of 0 throws DivideByZeroException.
            extraRow += System.Math.Max(strArray[i].Length - 1, 0) / chaCount;
        }
        // Both parts are logged on every call.
        Debug.Log("Rows : " + strArray.Length);
        Debug.Log("extraRows : " + extraRow);
        return strArray.Length + extraRow;
    }
}
