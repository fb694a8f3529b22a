// Draws the game's character screen (SHGUI's composed buffers, in their colours) in the terminal with ANSI codes.
using System;
using System.Text;
using UnityEngine;

static class Terminal
{
    static string last;

    public static void Draw()
    {
        string frame = Frame();
        if (frame == last) return;
        last = frame;
        Console.Out.Write(frame);
        Console.Out.Flush();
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
        sb.Append("\u001b[0m\u001b[J");
        return sb.ToString();
    }
}
