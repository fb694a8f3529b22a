/*
 * Stacks added chat windows vertically and centres the stack horizontally and vertically around
 * its own origin. Every Update recomputes positions and sets finished only when all chats report
 * finished.
 */
using UnityEngine;
using System.Collections.Generic;

public class SHGUImultichat : SHGUIview
{
    public List<SHGUIguruchatwindow> chats;

    public bool finished;

    public SHGUImultichat()
    {
        // Main Container UI...
        chats = new List<SHGUIguruchatwindow>();
    }

    public void AddChat(SHGUIguruchatwindow chat)
    {
        chats.Add(chat);
        AddSubView(chat);
    }
    
    
    /// <summary>
    /// Builds a 25-wide chat from plain content. Interactive chats get SetInteractive, while the
    /// others hide their instructions.
    /// </summary>
    public void AddChat(string content, bool interactive)
    {
        SHGUIguruchatwindow chat1 = new SHGUIguruchatwindow(null);
        chat1.SetContent(content);
        chat1.desiredWidth = 25;
        if (interactive)
        {
            chat1.SetInteractive();
        }
        if(interactive == false)
        {
            chat1.showInstructions = false;
        }
        AddChat(chat1);
    }

    public override void Update()
    {
        base.Update();

        // Center chats and gather complete heights...
        bool tFinished = true;
        int tFullheight = 0;
        for (int i = 0; i < chats.Count; ++i)
        {
            if (!chats[i].finished)
            {
                tFinished = false;
            }
            // Integer division centres the chat on x = 0; a width of 25 gives x = -12.
            chats[i].x = 0 - (chats[i].width / 2);
            chats[i].y = tFullheight;
            // Each chat reserves at least 3 rows, even if its height is smaller.
            tFullheight += Mathf.Clamp(chats[i].height, 3, 10000);
        }

        // Center Y viewpoint...
        for (int i = 0; i < chats.Count; ++i)
        {
            // For heights 5 and 2, the total is 5 + 3 = 8, so y goes from 0 and 5 to -4 and 1.
            chats[i].y -= tFullheight / 2;
        }

        // With no chats the loop never clears tFinished, so an empty container reports finished.
        finished = tFinished;
    }
}
