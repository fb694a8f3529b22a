/*
 * Shows a scripted chat in a scrolling console with chat frames and closes itself when the console
 * asks to be removed. The constructor queues every message before adding the console as a subview.
 * Update then polls the console's remove flag each frame.
 */
using UnityEngine;

public class APPrandomchat : SHGUIview
{
    APPscrollconsole console;

    public APPrandomchat()
    {
        console = new APPscrollconsole();
        console.ShowChatFrames();

        // The script is queued before the console becomes a subview, so the whole exchange is
        // already loaded when it first appears.
        ChatContent1();

        AddSubView(console);
    }

    void ChatContent1()
    {
        console.AddMyMessage("", "Hello?");
        console.AddOtherMessage("", "Is it me you're looking for?");
        console.AddMyMessage("", "I can see it in your eyes.");
        console.AddOtherMessage("", "^W9^W3");
        console.AddMyMessage("", "I can see it in your smile.");
        console.AddOtherMessage("", "You know^W3 just what to say.^W3 You know just what to do.");
        console.AddMyMessage("", "I want to tell you so much.");
        console.AddOtherMessage("", "^W9^W9");
        console.AddOtherQuit();
    }

    public override void Update()
    {
        base.Update();

        // The console sets this flag; the view does nothing until then.
        if (console.remove)
        {
            Kill();
        }
    }
}
