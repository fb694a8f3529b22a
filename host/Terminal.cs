// Draws the game's character screen (SHGUI's composed buffers, in their colours) in the terminal with ANSI codes, and
// under it a line with TextManager's words.
using System;
using System.Linq;
using System.Text;
using UnityEngine;

static class Terminal
{
    static string last;
    static int size;

    // Draws when the screen or the terminal's size has changed (a resized terminal is drawn anew).
    public static void Draw()
    {
        string frame = Frame();
        int now = Size();
        if (frame == last && now == size) return;
        last = frame;
        size = now;
        Console.Out.Write(frame);
        Console.Out.Flush();
    }

    static int Size()
    {
        try { return Console.WindowWidth * 10000 + Console.WindowHeight; }
        catch (System.IO.IOException) { return 0; }
    }

    // The screen as text with colour codes: home the cursor, then each row of the terminal.
    public static string Frame()
    {
        var sb = new StringBuilder("\u001b[H");
        SHGUI gui = SHGUI.current;
        if (gui != null && gui.printedText != null)
        {
            char colour = '\0';
            for (int y = 0; y < gui.resolutionY; y++)
            {
                for (int x = 0; x < gui.resolutionX; x++)
                {
                    int i = x + y * gui.resolutionX;
                    if (gui.printedColor[i] != colour)
                    {
                        colour = gui.printedColor[i];
                        Color c = gui.ColorStringToColor(colour);
                        sb.Append("\u001b[38;2;").Append((int)(c.r * 255)).Append(';').Append((int)(c.g * 255)).Append(';').Append((int)(c.b * 255)).Append('m');
                    }
                    char ch = gui.printedText[i];
                    sb.Append(ch == '\0' || ch == SHGUI.NonBreakingSpace ? ' ' : ch);
                }
                sb.Append("\u001b[K\n");
            }
        }
        // Under the screen, the words over the game (TextManager's big word or static text, its timer, its subtitles and
        // uptitles, the static ones too) and the UI Texts and GUITexts shown (the speedrun timers, the overlays).
        TextManager text = UnityEngine.Object.FindObjectOfType<TextManager>();
        var shown = UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>().Where(t => t.isActiveAndEnabled).Select(t => t.text)
            .Concat(UnityEngine.Object.FindObjectsOfType<GUIText>().Where(t => t.isActiveAndEnabled && t.color.a > 0f).Select(t => t.text));
        if (text != null || shown.Any())
        {
            var words = text == null ? shown : new[] { text.CurrentWord, text.StaticText, text.Timer, text.Subtitle, text.Subtitle2, text.Uptitle, text.StaticSubtitle, text.StaticUptitle }.Concat(shown);
            string line = string.Join("  ", words.Where(t => !string.IsNullOrEmpty(t)).Distinct()).Replace(';', ' ').Replace('\n', ' ');
            sb.Append("\u001b[0m").Append(line.Length > 80 ? line.Substring(0, 80) : line).Append("\u001b[K\n");
        }
        sb.Append("\u001b[0m\u001b[J");
        return sb.ToString();
    }
}
