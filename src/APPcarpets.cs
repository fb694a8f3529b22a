/*
 * Picks a random glyph for each cell of the top-left quarter of a grid that is two cells smaller
 * than the screen each way, and copies each pick to its three mirrored cells. Redraw places the
 * grid one cell in from the view's corner. Enter builds a fresh pattern, then passes the key on to
 * the base view.
 */
using UnityEngine;

/// <summary>
/// Carpet generator app: a random pattern mirrored both ways across the screen, made anew by
/// RegenerateCarpet.
/// </summary>
public class APPcarpets : SHGUIappbase
{
    const string Glyphs = " ░▒▓█▀▄■▪";
    char[,] carpet;

    public APPcarpets() : base("carpet-generator-by-2.71", true)
    {
        RegenerateCarpet();
    }

    public void RegenerateCarpet()
    {
        int w = SHGUI.current.resolutionX - 2, h = SHGUI.current.resolutionY - 2;
        carpet = new char[w, h];
        // Rounding up covers the middle column or row on odd sizes. For example, w = 5 gives i =
        // 0..2, and i = 2 mirrors onto itself (5 - 1 - 2 = 2).
        for (int i = 0; i < (w + 1) / 2; i++)
        {
            for (int j = 0; j < (h + 1) / 2; j++)
            {
                char c = Glyphs[Random.Range(0, Glyphs.Length)];
                carpet[i, j] = c;
                carpet[w - 1 - i, j] = c;
                carpet[i, h - 1 - j] = c;
                carpet[w - 1 - i, h - 1 - j] = c;
            }
        }
    }

    public override void Redraw(int offx, int offy)
    {
        if (hidden) return;
        for (int i = 0; i < carpet.GetLength(0); i++)
            for (int j = 0; j < carpet.GetLength(1); j++)
                SHGUI.current.SetPixelFront(carpet[i, j], i + 1 + offx + x, j + 1 + offy + y, 'w');
        base.Redraw(offx, offy);
    }

    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        if (fadingOut) return;
        if (key == SHGUIinput.enter) RegenerateCarpet();
        base.ReactToInputKeyboard(key);
    }
}
