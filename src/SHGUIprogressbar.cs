using UnityEngine;

/// <summary>
/// A horizontal bar of the given length in a frame: the filled share shows currentProgress (0..1;
/// below 0 it is empty). The style is three colour+character pairs: filled, empty, and the bar's
/// leading cell.
/// </summary>
public class SHGUIprogressbar : SHGUIview
{
    public float currentProgress;
    public SHGUIview frame;
    public int length;
    public string label;
    public string suffix;
    string style = "w█z░w█";

    public SHGUIprogressbar(int x, int y, int length, string label = "", string suffix = "")
    {
        Init();
        this.x = x;
        this.y = y;
        this.length = length;
        this.label = label;
        this.suffix = suffix;
        frame = AddSubView(new SHGUIframe(-1, -1, length, 1, 'z', null));
    }

    public SHGUIprogressbar SetFrameHidden(bool hide)
    {
        frame.hidden = hide;
        return this;
    }

    public SHGUIprogressbar SetStyle(string style)
    {
        this.style = style;
        return this;
    }

    public override void Redraw(int offx, int offy)
    {
        if (hidden) return;
        base.Redraw(offx, offy);
        int filled = currentProgress < 0f ? 0 : Mathf.RoundToInt(Mathf.Clamp01(currentProgress) * length);
        for (int i = 0; i < length; i++)
        {
            int s = i < filled - 1 ? 0 : i == filled - 1 ? 4 : 2;
            SHGUI.current.SetPixelFront(style[s + 1], x + offx + i, y + offy, style[s]);
        }
        if (!string.IsNullOrEmpty(label)) SHGUI.current.DrawText(label, x + offx, y + offy - 1, color, fade);
        if (!string.IsNullOrEmpty(suffix)) SHGUI.current.DrawText(suffix, x + offx + length + 1, y + offy, color, fade);
    }
}
