/*
 * Text-entry view that waits until TextManager reports clean and 0.4 s have passed. It then
 * gathers typed characters each frame, applies backspaces and shows the centred text with a
 * blinking block. On Enter the text goes to TextManager.DisplayQuick and is cleared; a backtick or
 * Escape kills the view.
 */
using System;
using UnityEngine;

public class APPdisplaytext : SHGUIview
{
    private SHGUItext textField;

    private bool exit;

    private float reapearDelay;

    private string inputCommand = "";

    public APPdisplaytext()
    {
        this.inputCommand = "";
        this.textField = (AddSubView(new SHGUItext("", SHGUI.current.GetCenterX(""), SHGUI.current.GetCenterY(), 'F', false)) as SHGUItext);
    }

    public override void Update()
    {
        base.Update();
        // While TextManager is busy the field hides and the delay resets, so Input.inputString
        // from those frames is never read.
        if (!TextManager.THIS.IsClean())
        {
            this.reapearDelay = 0.4f;
            this.textField.hidden = true;
            return;
        }
        this.reapearDelay -= Time.unscaledDeltaTime;
        if (this.reapearDelay < 0f)
        {
            this.textField.hidden = false;
        }
        else
        {
            return;
        }
        bool submitted = false;
        if (Input.inputString.Length > 0)
        {
            this.inputCommand += Input.inputString;
        }
        for (int i = 0; i < this.inputCommand.Length; i++)
        {
            if (this.inputCommand[i].Equals('\b'))
            {
                // Each '\b' removes itself and the character before it, and i steps back once per
                // removal. Example "ab\b": i = 2 removes '\b', i = 1 removes 'b', leaving "a". A
                // '\b' at index 0 is removed alone.
                this.inputCommand = this.inputCommand.Remove(i--, 1);
                if (i >= 0)
                {
                    this.inputCommand = this.inputCommand.Remove(i--, 1);
                }
            }
        }
        for (int j = 0; j < this.inputCommand.Length; j++)
        {
            // Everything from '\r' on is cut off and the text is submitted. A backtick in the text
            // sets exit but stays in the string.
            if (this.inputCommand[j].Equals('\r'))
            {
                this.inputCommand = this.inputCommand.Remove(j, this.inputCommand.Length - j);
                submitted = true;
                break;
            }
            if (this.inputCommand[j].Equals('`'))
            {
                this.exit = true;
            }
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            this.exit = true;
        }
        if (this.exit)
        {
            Kill();
            Input.ResetInputAxes();
            return;
        }
        // The block shows while sin(10·t) is positive, a blink period of about 0.63 s.
        string text = (Mathf.Sin(Time.realtimeSinceStartup * 10f) <= 0f) ? "" : "█";
        this.textField.text = this.inputCommand + text;
        // The text is re-centred on its width without the cursor character.
        this.textField.x = SHGUI.current.GetCenterX(this.inputCommand);
        if (submitted)
        {
            TextManager.DisplayQuick("S>|" + this.inputCommand + "|S>", 0.4f);
            this.inputCommand = "";
        }
        // Clears Unity's input state for the rest of the frame after the input has been handled.
        Input.ResetInputAxes();
    }

    public override void Redraw(int offx, int offy)
    {
        base.Redraw(offx, offy);
    }
}
