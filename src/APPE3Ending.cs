/// <summary>
/// The demo's closing text: typed lines ('|' breaks a line) that stay on screen until the scene
/// moves on.
/// </summary>
public class APPE3Ending : APPprompterlines
{
    public APPE3Ending(string text) : base(text)
    {
        endingDelay = float.MaxValue;
    }

    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        if (key == SHGUIinput.enter) prompter.Finish();
    }
}
