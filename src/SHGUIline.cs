/*
 * Draws a straight line through SHGUI.current.DrawLine using a style string and colour. The line
 * spans start to end along one axis at a fixed column or row.
 */
using UnityEngine;

public class SHGUIline : SHGUIview
{
    int startpos;
    int endpos;
    int colpos;
    bool horizontal;
    string style = "+-+";

	public SHGUIline(int Startpos, int Endpos, int Colpos, bool Horizontal, char Col) 
	{
        Init();
        startpos = Startpos;
        endpos = Endpos;
        colpos = Colpos;
        horizontal = Horizontal;
        SetColor(Col);
    }

    /// <summary>
    /// Returns this so the call can be chained onto the constructor.
    /// </summary>
    public SHGUIline SetStyle(string Style)
    {
        style = Style;
        return this;
    }
	
	/// <summary>
	/// A horizontal line offsets its span by offx and its row by offy. A vertical line swaps these
	/// roles. base.Redraw is not called.
	/// </summary>
	public override void Redraw(int offx, int offy)
    {
        if (horizontal)
            SHGUI.current.DrawLine(style, startpos + offx, endpos + offx, colpos + offy, horizontal, color, fade);
        else
            SHGUI.current.DrawLine(style, startpos + offy, endpos + offy, colpos + offx, horizontal, color, fade);
        
    }
}
