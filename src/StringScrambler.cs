using System.Text;
using UnityEngine;

/// <summary>
/// Glitched text: random block characters, and strings with a share of their characters swapped for
/// them.
/// </summary>
public static class StringScrambler
{
    public const string GlitchChars = "▀▄█▌▐░▒▓■▪";

    public static char GetGlitchChar()
    {
        return GlitchChars[Random.Range(0, GlitchChars.Length)];
    }

    public static string GetGlitchString(int length)
    {
        var sb = new StringBuilder(length);
        for (int i = 0; i < length; i++) sb.Append(GetGlitchChar());
        return sb.ToString();
    }

    // Each character other than a line break is replaced, with probability amount (0..1), by one from charset.
    public static string GetScrambledString(this string text, float amount, string charset = GlitchChars)
    {
        var sb = new StringBuilder(text);
        for (int i = 0; i < sb.Length; i++)
            if (sb[i] != '\n' && Random.value < amount) sb[i] = charset[Random.Range(0, charset.Length)];
        return sb.ToString();
    }
}
