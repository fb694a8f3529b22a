/// <summary>
/// A boxed notice in the middle of the screen over everything else; any key or click closes it.
/// </summary>
public class AppPrompt : SHGUIview
{
    public AppPrompt(string text)
    {
        Init();
        dontDrawViewsBelow = false;
        x = SHGUI.current.GetCenterX(text) - 2;
        y = SHGUI.current.GetCenterY() - 1;
        AddSubView(new SHGUIrect(0, 0, text.Length + 3, 2, '0', ' ', 2));
        AddSubView(new SHGUIframe(0, 0, text.Length + 3, 2, 'w', null));
        AddSubView(new SHGUItext(text, 2, 1, 'w', false));
    }

    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        if (!fadingOut && key != SHGUIinput.none) Kill();
    }

    public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
    {
        if (!fadingOut && clicked) Kill();
    }
}
