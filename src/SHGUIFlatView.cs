/*
 * Captures everything drawn into a Width×Height screen region, including this view's own children,
 * as one text string and a matching colour string. It then draws them back as a single text block.
 */
using UnityEngine;
using System.Text;

public class SHGUIFlatView : SHGUItext 
{
	public int Width;
	public int Height;

	public bool HasDrawingFinished;

	StringBuilder flatTextBuilder = new StringBuilder();
	StringBuilder flatColorsBuilder = new StringBuilder();
	string colorString = "";

	public SHGUIFlatView(int aX, int aY, int aWidth, int aHeight)
		: base("",0,0,'w',false)
	{
		Width = aWidth;
		Height = aHeight;
		x = aX;
		y = aY;
		color = 'z';

	}

	public override void Redraw(int offx, int offy)
	{
		if (hidden)	return;

		for (int i = 0; i < children.Count; i++) 
		{
			children[i].Redraw(offx+x,offy+y);
		}


		// Children are drawn first so that the captured region includes them. The per-cell colours
		// are reapplied only when fade is above 0.99.
		CollectTextAndColor (x+offx,y+offy);

		SHGUI.current.DrawText (text, x+offx, y+offy, color, fade, backColor, DrawSpaces, true);
		if (fade>0.99f)
			SHGUI.current.FillSpaceWithColors(colorString,x+offx,y+offy,1f,DrawSpaces, true);

	}

	void CollectTextAndColor(int startX, int startY)
	{
		flatTextBuilder.Length=0;
		flatColorsBuilder.Length=0;

		// Every row ends with '\n', so a 3×2 region yields 8 characters in each string.
		for (int yy = startY; yy < startY + Height; yy++) {
			for (int xx = startX; xx < startX + Width; xx++) {
				flatTextBuilder.Append (SHGUI.current.GetPixelFront (xx, yy));
				flatColorsBuilder.Append (SHGUI.current.GetColorFront(xx,yy));
			}
			flatTextBuilder.Append ('\n');
			flatColorsBuilder.Append ('\n');
		}

		text = flatTextBuilder.ToString ();
		colorString = flatColorsBuilder.ToString ();
	}
}
