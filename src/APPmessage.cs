/// <summary>
/// The "incoming message" box: APPErrorMessage's box (blinking, dismissal, restricted dismissal,
/// time-out) in grey and white unless SetRed, saying "incoming message" unless told otherwise. It
/// announces the views queued after it, so its dismissal discards none of them: the skip count the
/// scripts give is kept in announcedViews only.
/// </summary>
public class APPmessage : APPErrorMessage
{
    public int announcedViews;

    public APPmessage() : this("ConsoleScriptBase.01.INCOMING_MESSAGE".T())
    {
    }

    public APPmessage(string message) : base(message)
    {
        // The colours the error box has before it turns itself red: grey frame and hint, white text.
        for (int i = 0; i < children.Count; i++)
        {
            if (children[i] is SHGUIframe || children[i] is SHGUItext) children[i].SetColorRecursive('z');
            else if (children[i] is SHGUIblinkview) children[i].SetColorRecursive('w');
        }
        color = 'w';
        base.SetQueueSkips(0);
    }

    public new APPmessage SetQueueSkips(int skips)
    {
        announcedViews = skips;
        return this;
    }

    // Where dismissing is restricted, other keys only show the restricted notices; Enter reads the message and lets it go.
    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        if (key == SHGUIinput.enter) restrictDismissing = false;
        base.ReactToInputKeyboard(key);
    }
}
