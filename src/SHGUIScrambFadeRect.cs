/*
 * Masks a rectangle with transparent block characters that flicker as the view fades. Each frame,
 * every row from startY up to but not including endY is painted across columns startX up to but
 * not including endX only when a fresh random roll beats fade, so rows blink and fewer are masked
 * as fade nears 1.
 */
using UnityEngine;


public class SHGUIScrambFadeRect : SHGUIview
{
    int endX, endY;
    int startX, startY;
    public SHGUIScrambFadeRect(int aStartX, int aStartY, int aEndX, int aEndY)
    {
        Init();
        this.startX = aStartX;
        this.startY = aStartY;
        this.endX = aEndX;
        this.endY = aEndY;
        color = 'w';
    }

    public override void Redraw(int offx, int offy)
    {
        // Rows are rerolled on every redraw. With fade at 0.3, each row is masked on about 70
        // percent of frames, and a value of 1 or more masks none.
        base.Redraw(x, y);
        for (int j = startY; j < endY; j++)
            if (UnityEngine.Random.value > fade)
                for (int i = startX; i < endX; i++)
                {

                    SHGUI.current.SetPixelFront('█', i, j, 't');
                }
    }

}
