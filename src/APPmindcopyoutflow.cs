/*
 * Draws hex digits in columns that slide down at speeds fixed per column, and hides each cell once
 * the finished fraction passes a threshold fixed by the cell's position. Update counts unscaled
 * time, writes the percentage to a text line near the bottom, and kills the view when the duration
 * is reached.
 */
using UnityEngine;

/// <summary>
/// The mind copy leaving: columns of bytes fall and the screen empties over a few seconds, with a
/// progress line; Esc ends it early when skipping is allowed.
/// </summary>
public class APPmindcopyoutflow : SHGUIview
{
    public float duration = 6f;
    public bool allowSkip = true;
    float elapsed;
    SHGUItext info;

    public APPmindcopyoutflow()
    {
        Init();
        info = AddSubView(new SHGUItext("", 2, SHGUI.current.resolutionY - 2, 'z', true)) as SHGUItext;
    }

    public APPmindcopyoutflow SetAllowSkip(bool allow)
    {
        allowSkip = allow;
        return this;
    }

    public override void Update()
    {
        base.Update();
        if (fadingOut) return;
        elapsed += Time.unscaledDeltaTime;
        info.text = "mind copy outflow: " + Mathf.RoundToInt(Mathf.Clamp01(elapsed / duration) * 100f) + "%";
        if (elapsed >= duration) Kill();
    }

    public override void Redraw(int offx, int offy)
    {
        if (hidden) return;
        // The fraction still to go: 1 at the start and 0 at the end.
        float left = 1f - Mathf.Clamp01(elapsed / duration);
        for (int col = 0; col < SHGUI.current.resolutionX; col++)
        {
            // (col * 7) % 11 runs from 0 to 10, so every column falls at between 6 and 16 rows per
            // second.
            int fall = (int)((elapsed * (6 + (col * 7) % 11)) % SHGUI.current.resolutionY);
            for (int row = 0; row < SHGUI.current.resolutionY - 3; row++)
            {
                // Each cell's threshold lies between 0 and 0.99. For example, col 1, row 1 gives
                // 48, so that cell vanishes once more than 52% has passed.
                if (((col * 31 + row * 17) % 100) / 100f >= left) continue;
                int c = (col * 13 + row * 7 + fall) % 16;
                // Rows wrap within the top resolutionY - 3 rows, which keeps the digits off the
                // progress line at resolutionY - 2.
                SHGUI.current.SetPixelFront("0123456789ABCDEF"[c], col + offx + x, (row + fall) % (SHGUI.current.resolutionY - 3) + offy + y, row % 3 == 0 ? 'w' : 'z');
            }
        }
        base.Redraw(offx, offy);
    }

    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        if (allowSkip && key == SHGUIinput.esc && !fadingOut) Kill();
    }
}
