using UnityEngine;

/// <summary>
/// A framed message shown over the game: after waitBeforeDisplay seconds it types its text, centred
/// across the screen near the bottom (or near the top with moveToTop). An interactable popup is
/// dismissed with a key.
/// </summary>
public class APPingamepopup : SHGUIview
{
    public bool moveToTop;
    public float waitBeforeDisplay = 1f;
    SHGUIguruchatwindow window;
    bool shown, twenkle;

    public APPingamepopup(string text, SHAlign align = SHAlign.Center, bool fullWidth = false, bool twenkle = false)
    {
        this.twenkle = twenkle;
        Init();
        dontDrawViewsBelow = false;
        allowCursorDraw = false;
        window = new SHGUIguruchatwindow(null);
        window.SetWidth(fullWidth ? SHGUI.current.resolutionX - 6 : 40);
        window.SetAlign(align);
        window.SetContent(text);
        window.SetInteractive();
        window.showInstructions = true;
    }

    public APPingamepopup SetInteractable(bool interactable)
    {
        this.interactable = interactable;
        window.isInteractive = interactable;
        if (!interactable) window.showInstructions = false;
        return this;
    }

    public APPingamepopup SetShowInstructions(bool show)
    {
        window.showInstructions = show;
        return this;
    }

    public override void Update()
    {
        base.Update();
        if (!shown)
        {
            waitBeforeDisplay -= Time.unscaledDeltaTime;
            if (waitBeforeDisplay > 0f) return;
            shown = true;
            (twenkle ? AddSubView(new SHGUIblinkview(0.5f)) : this).AddSubView(window);
            window.PunchIn(0f);
        }
        window.x = SHGUI.current.resolutionX / 2 - window.width / 2 - x;
        window.y = (moveToTop ? 2 : SHGUI.current.resolutionY - window.height - 3) - y;
        if (window.isInteractive && window.finished && !fadingOut) Kill();
    }
}
