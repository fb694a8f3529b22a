/*
 * Displays a fixed block of dialogue in a prompter and closes on the first dismissal input. The
 * constructor adds the prompter at (1,1) and gives it the text. The two input handlers call Kill
 * on Esc, on Enter or on any mouse click.
 */
using UnityEngine;

public class APPprompter : SHGUIview
{
    public APPprompter()
    {
        // AddSubView's result is cast back so the prompter can be configured after it is attached.
        SHGUIprompter prompt = AddSubView(new SHGUIprompter(1, 1, 'w')) as SHGUIprompter;
        prompt.SetInput("What did you see? Everybody gets something different.\n" +
            "There was this car crash and shooting, then I was a jail guard and all the cells started opening, prisoners running at me. I shot them.\n" +
            "Man, I know this jail. I was the one who opened the cells!\n" +
            "So it's like co-op?\n" +
            "I'm not sure. I just got this thing from a friend. I'm going back in, bye.\n" +
            "Me too, see ya." +
            "\n", true);
        // The line length is set after the text is given. It leaves ten columns of margin, for
        // example 70 on an 80-column screen.
        prompt.maxLineLength = SHGUI.current.resolutionX - 10;    
    }

    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        // Once fading out has begun, input is ignored, so Kill is not called again.
        if (fadingOut) return;
        if (key == SHGUIinput.esc) Kill();
        if (key == SHGUIinput.enter) Kill();
    }

    public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
    {
        if (fadingOut) return;
        if (clicked) Kill();
    }
}
