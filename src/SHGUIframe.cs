/*
 * Draws a rectangular border as four line subviews built from a six-character style: four corners
 * (top-left, top-right, bottom-left, bottom-right), then the vertical and horizontal strokes.
 */
using UnityEngine;

public class SHGUIframe : SHGUIview 
{
	SHGUIview[] lines;
	public SHGUIframe(int Startx,int Starty, int Endx, int Endy, char Col = 'w',string style = null) 
	{
		Init();
		if (style == null)
		{
			style = GetStandardStyle();
		}

		SetColor(Col); 
		lines = new SHGUIview[4];
		// Each line takes a start, middle and end character; with the standard style the top line
		// is ┌─┐.
		lines[0] = AddSubView(new SHGUIline(Startx,Endx,Starty,true,Col).SetStyle(style[0] + ""+style[5]+""+style[1]));
		lines[1] = AddSubView(new SHGUIline(Startx,Endx,Endy,true,Col).SetStyle(style[2] + ""+style[5]+""+style[3]));
		lines[2] = AddSubView(new SHGUIline(Starty,Endy,Startx,false,Col).SetStyle(style[0] + ""+style[4]+""+style[2]));
		lines[3] = AddSubView(new SHGUIline(Starty,Endy,Endx,false,Col).SetStyle(style[1] + ""+style[4]+""+style[3]));
	}

	public static string GetStandardStyle()
	{
		return "┌┐└┘│─";
	}

	public static string GetSimpleStyle()
	{
		return "┌┐└┘|-";
	}

	public override SHGUIview SetColor(char color)
	{
		this.color = color;
		// The constructor calls SetColor before lines exists, so this check lets that first call
		// set only the frame's own colour; the lines receive Col directly.
		if (lines != null)
		{
			for (int i=0;i<lines.Length;i++)
			{
				lines[i].color = color;
			}
		}
		return this;
	}

}
