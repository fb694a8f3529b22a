/// <summary>
/// Line measures of a multi-line string.
/// </summary>
public static class StringLineExtensions
{
    public static int MaxLineLength(this string text)
    {
        int max = 0;
        foreach (string line in text.Split('\n')) if (line.Length > max) max = line.Length;
        return max;
    }

    public static int LineCount(this string text)
    {
        return text.Split('\n').Length;
    }
}
