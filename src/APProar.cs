/*
 * Draws a band of shaded glyphs whose outer edge grows from the screen's centre over unscaled
 * time, with the views beneath still drawn, and kills itself when the duration is up.
 */
using UnityEngine;

/// <summary>
/// The roar: rings of glitch spreading from the middle of the screen for three seconds, then it
/// leaves.
/// </summary>
public class APProar : SHGUIview
{
    public float duration = 3f;
    float elapsed;
    const string Glyphs = "█▓▒░";

    public APProar()
    {
        Init();
        dontDrawViewsBelow = false;
        allowCursorDraw = false;
    }

    public override void Update()
    {
        base.Update();
        if (fadingOut) return;
        elapsed += Time.unscaledDeltaTime;
        if (elapsed >= duration) Kill();
    }

    public override void Redraw(int offx, int offy)
    {
        if (hidden) return;
        float cx = SHGUI.current.resolutionX / 2f, cy = SHGUI.current.resolutionY / 2f;
        // The radius reaches 1.5 times the half-width at the end, so the band's outer edge (radius
        // / 2) ends at 0.75 of the half-width.
        float radius = elapsed / duration * cx * 1.5f;
        for (int col = 0; col < SHGUI.current.resolutionX; col++)
        {
            for (int row = 0; row < SHGUI.current.resolutionY; row++)
            {
                // Horizontal distance is halved (the square is divided by 4), which stretches the
                // rings twice as wide as they are tall.
                float d = Mathf.Sqrt((col - cx) * (col - cx) / 4f + (row - cy) * (row - cy));
                float ring = radius / 2f - d;
                // Only cells up to 4 units inside the outer edge are drawn. The solid glyph sits
                // at the edge (ring 0), and the lightest one sits from ring 3 inward.
                if (ring < 0f || ring > 4f) continue;
                SHGUI.current.SetPixelFront(Glyphs[Mathf.Clamp((int)ring, 0, 3)], col + offx, row + offy, 'r');
            }
        }
        base.Redraw(offx, offy);
    }
}
