/*
 * Fills a rectangle with one character and color on the front layer, back layer or both, depending
 * on mode. The drawn area is scaled by fade, so it grows toward the full bounds as fade rises to
 * 1.
 */
using UnityEngine;

public class SHGUIrect : SHGUIview
{
    public int startx, starty, endx, endy; // Start and end position
    public char c; // SHGUI chars
    /// <summary>
    /// 0 draws only the front, 1 only the back, and 2 both.
    /// </summary>
    public int mode;

    public SHGUIrect(int x, int y, int Endx, int Endy, char Col = '0', char C = ' ', int Mode = 2)
    {
        Init();
        this.startx = x;
        this.starty = y;
        this.endx = Endx;
        this.endy = Endy;
        SetColor(Col);
        this.c = C;
        this.mode = Mode;
    }

    public SHGUIrect SetChar(char fillChar)
    {
        c = fillChar;
        return this;
    }
	
	public override void Redraw(int offx, int offy)
	{
        if (hidden)
            return;

        // The bounds are inclusive. With startx 2, endx 10 and fade 0.8, the columns run from
        // 2+10*0.2=4 to 8. At fade 1 they run from startx to endx, and at low fade start exceeds
        // end and nothing is drawn.
        int tempStartX = (int)(startx +  endx * (1 - fade)) + offx;
        int tempEndX = (int)(endx * fade) + offx;
        int tempStartY = (int)(starty + endy * (1 - fade)) + offy;
        int tempEndY = (int)(endy * fade) + offy;

        for (int i = tempStartX; i <= tempEndX; i++)
        {
            for(int j = tempStartY; j <= tempEndY; j++)
            {
                if ((mode == 0)  || (mode == 2))
                    SHGUI.current.SetPixelFront(c, i, j, color);
                if ((mode == 1) || (mode == 2))
                    SHGUI.current.SetPixelBack(c, i, j, color);
            }
        }
        // Subviews are drawn after the fill, so they sit on top of it.
        base.Redraw(x + offx, y + offy);
    }
	
}
