using UnityEngine;

/// <summary>
/// A windowed app: a frame round the screen with the app's name on its top edge and an instruction
/// on its bottom edge (hideMinimal leaves out the [_] mark beside the name). Esc closes it.
/// </summary>
public class SHGUIappbase : SHGUIview
{
    public SHGUIview APPFRAME;
    public SHGUItext APPLABEL;
    public SHGUItext APPINSTRUCTION;
    public int width;
    public int height;

    public SHGUIappbase(string name, bool hideMinimal = false)
    {
        Init();
        width = SHGUI.current.resolutionX - 2;
        height = SHGUI.current.resolutionY - 2;
        APPFRAME = AddSubView(new SHGUIframe(0, 0, SHGUI.current.resolutionX - 1, SHGUI.current.resolutionY - 1, 'z', null));
        APPLABEL = AddSubView(new SHGUItext(hideMinimal ? name : name + " [_]", 2, 0, 'w', false)) as SHGUItext;
        APPINSTRUCTION = AddSubView(new SHGUItext(LocalizationManager.Instance.GetLocalized("CANCEL_INPUT"), SHGUI.current.resolutionX - 2, SHGUI.current.resolutionY - 1, 'z', false).GoFromRight()) as SHGUItext;
        if (string.IsNullOrEmpty(name)) APPLABEL.hidden = true;
    }

    // Draws the frame, name and instruction again, over what the app drew.
    public void RedrawAppGui(int offx, int offy)
    {
        APPFRAME.Redraw(offx + x, offy + y);
        APPLABEL.Redraw(offx + x, offy + y);
        APPINSTRUCTION.Redraw(offx + x, offy + y);
    }

    // Moves the frame views to the end of the children, so they are drawn last.
    public void MoveFrameToTop()
    {
        foreach (SHGUIview view in new SHGUIview[] { APPFRAME, APPLABEL, APPINSTRUCTION })
        {
            if (children.Remove(view)) children.Add(view);
        }
    }

    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        if (fadingOut) return;
        if (key == SHGUIinput.esc) Kill();
    }

    public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
    {
        if (clicked && shouldCloseOnClick && !fadingOut) Kill();
    }
}
