using UnityEngine;

/// <summary>
/// A rectangle (bounds inclusive) filled with scramble glyphs that shift every moveDelay seconds (a
/// negative delay stops them). It draws on the back layer, so text in front stays readable.
/// </summary>
public class SHGUIscrambrect : SHGUIview
{
    public int startx, starty, endx, endy;
    public float moveDelay = 0.1f;
    float timer;
    int shift;
    const string Glyphs = "░▒▓█▓▒░ ░▒";

    public SHGUIscrambrect(int startx, int starty, int endx, int endy)
    {
        Init();
        this.startx = startx;
        this.starty = starty;
        this.endx = endx;
        this.endy = endy;
        color = 'z';
        dontDrawViewsBelow = false;
    }

    public override void Update()
    {
        base.Update();
        if (moveDelay < 0f) return;
        timer += Time.unscaledDeltaTime;
        if (timer >= moveDelay)
        {
            timer = 0f;
            shift++;
        }
    }

    public override void Redraw(int offx, int offy)
    {
        if (hidden) return;
        for (int i = startx; i <= endx; i++)
        {
            for (int j = starty; j <= endy; j++)
            {
                int h = (i * 7 + j * 13 + shift) * 31 + i * j;
                if ((SHGUI.ProperMod(h, 100) / 100f) >= fade) continue;
                SHGUI.current.SetPixelBack(Glyphs[SHGUI.ProperMod(h + shift, Glyphs.Length)], i + offx + x, j + offy + y, color);
            }
        }
        base.Redraw(offx, offy);
    }
}
