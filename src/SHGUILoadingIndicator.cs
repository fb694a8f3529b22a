/*
 * Counts unscaled time and steps through four characters, drawing one cell in the view's colour.
 */
using UnityEngine;

/// <summary>
/// A one-cell spinner that turns to its next frame every speed seconds.
/// </summary>
public class SHGUILoadingIndicator : SHGUIview
{
    const string Frames = "|/-\\";
    public float speed;
    float timer;
    int frame;

    public SHGUILoadingIndicator(int x, int y, float speed = 0.05f, char color = 'w')
    {
        Init();
        this.x = x;
        this.y = y;
        this.speed = speed;
        this.color = color;
    }

    public override void Update()
    {
        base.Update();
        timer += Time.unscaledDeltaTime;
        if (timer >= speed)
        {
            // The timer restarts at zero rather than subtracting speed, so there is at most one
            // step per Update and the leftover time is dropped.
            timer = 0f;
            frame = (frame + 1) % Frames.Length;
        }
    }

    public override void Redraw(int offx, int offy)
    {
        // Draws nothing while fade is zero or below.
        if (hidden || fade <= 0f) return;
        SHGUI.current.SetPixelFront(Frames[frame], x + offx, y + offy, color);
        base.Redraw(offx, offy);
    }
}
