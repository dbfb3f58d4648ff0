/// <summary>
/// Holds one message string that any code can set and read.
/// </summary>
public class PromptHelper
{
    public static string Msg { get; set; }
}
