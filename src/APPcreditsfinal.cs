/*
 * Shows the "credits" ASCII art through a muted credit console, one line per message after a
 * leading empty one. The view kills itself once the console is null or starts fading out, or when
 * Escape is pressed.
 */
using System;
using UnityEngine;

public class APPcreditsfinal : SHGUIview
{
    private APPcreditconsole console;

    public APPcreditsfinal()
    {
        this.console = new APPcreditconsole();
        string[] creditLines = SHGUI.current.GetASCIIartByName("credits").Split('\n');
        this.console.isMenuCredits = true;
        this.console.AddMessageToDisplay("");
        for (int i = 0; i < creditLines.Length; i++)
        {
            this.console.AddMessageToDisplay(creditLines[i]);
        }
        this.console.mute = true;
        this.console.center = false;
        this.console.allowTutorial = false;
        this.console.SetStartIndex(15);
        AddSubView(this.console);
    }

    public override void Update()
    {
        base.Update();
        // The !fadingOut check stops Kill from being called again on every frame while this view
        // is already fading out.
        if ((this.console == null || this.console.fadingOut) && !this.fadingOut)
        {
            Kill();
        }
    }

    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        base.ReactToInputKeyboard(key);
        if (key == SHGUIinput.esc)
        {
            Kill();
        }
    }

    public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
    {
        base.ReactToInputMouse(x, y, clicked, scroll);
    }
}
