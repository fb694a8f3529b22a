using System.Collections.Generic;
using System.Text;

/// <summary>
/// A block of text at x, y: multi-line, drawn over the views below it (spaces transparent unless
/// DrawSpaces), with helpers that wrap, cut and measure it.
/// </summary>
public class SHGUItext : SHGUIview
{
    public string text;
    public char backColor = ' ';
    public bool DrawSpaces;

    public SHGUItext(string text, int x = 0, int y = 0, char color = 'w', bool drawSpaces = false)
    {
        Init();
        this.text = text ?? "";
        this.x = x;
        this.y = y;
        this.color = color;
        DrawSpaces = drawSpaces;
    }

    public override void Redraw(int offx, int offy)
    {
        if (hidden) return;
        SHGUI.current.DrawText(text, x + offx, y + offy, color, fade, backColor, DrawSpaces, true);
        base.Redraw(offx, offy);
    }

    // Makes x the column where the text ends, so the text runs leftwards from it.
    public SHGUItext GoFromRight()
    {
        x -= GetLineLength();
        return this;
    }

    // Wraps the text at word boundaries so no line is longer than length (longer words are split).
    public SHGUItext BreakTextForLineLength(int length)
    {
        text = BreakText(text, length);
        return this;
    }

    public static string BreakText(string text, int length)
    {
        if (length <= 0) return text;
        StringBuilder sb = new StringBuilder();
        string[] lines = text.Split('\n');
        for (int l = 0; l < lines.Length; l++)
        {
            if (l > 0) sb.Append('\n');
            int lineLen = 0;
            foreach (string word in lines[l].Split(' '))
            {
                string w = word;
                if (lineLen > 0 && lineLen + 1 + w.Length > length)
                {
                    sb.Append('\n');
                    lineLen = 0;
                }
                else if (lineLen > 0)
                {
                    sb.Append(' ');
                    lineLen++;
                }
                while (w.Length > length)
                {
                    sb.Append(w, 0, length - lineLen).Append('\n');
                    w = w.Substring(length - lineLen);
                    lineLen = 0;
                }
                sb.Append(w);
                lineLen += w.Length;
            }
        }
        return sb.ToString();
    }

    public SHGUItext CutTextForMaxLines(int maxLines)
    {
        string[] lines = text.Split('\n');
        if (lines.Length > maxLines) text = string.Join("\n", lines, 0, maxLines);
        return this;
    }

    public SHGUItext CutTextForLineLength(int length)
    {
        string[] lines = text.Split('\n');
        for (int i = 0; i < lines.Length; i++)
            if (lines[i].Length > length) lines[i] = lines[i].Substring(0, length);
        text = string.Join("\n", lines);
        return this;
    }

    // Wraps to width characters a line and keeps at most height lines.
    public SHGUItext BreakCut(int width, int height)
    {
        return BreakTextForLineLength(width).CutTextForMaxLines(height);
    }

    public int CountLines()
    {
        return text.Split('\n').Length;
    }

    public int GetLineLength()
    {
        int max = 0;
        foreach (string line in text.Split('\n')) if (line.Length > max) max = line.Length;
        return max;
    }
}
