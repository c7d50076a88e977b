/// <summary>
/// Returns the text between the first occurrence of left and the next occurrence of right after it,
/// or "" when any input is empty or a marker is missing; for example, "[", "]" and "a[bc]d" give
/// "bc".
/// </summary>
public class TextTool
{
    /// <summary>
    /// 获取两个文本中间的内容
    /// </summary>
    public static string GainCenter(string left, string right, string text)
    {
        if (string.IsNullOrEmpty(left))
            return "";
        if (string.IsNullOrEmpty(right))
            return "";
        if (string.IsNullOrEmpty(text))
            return "";

        int start = text.IndexOf(left);
        if (start == -1)
            return "";
        start += left.Length;

        int end = text.IndexOf(right, start);
        if (end == -1)
            return "";

        return text.Substring(start, end - start);
    }
}
