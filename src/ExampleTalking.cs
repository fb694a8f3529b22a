/*
 * Reference script for building a chat sequence: a timed fullscreen message, then one scrolling
 * console. The console receives, in order, chat lines from both sides with inline caret codes,
 * system lines, prompter text, an interactive prompt, ASCII art shown whole and line by line, and
 * timed text floods, before the next level is queued.
 */
using System;

public class ExampleTalking : ConsoleScriptBase
{
    private void Start()
    {
        // Timeout of 7 instead of the default 3.
        FullscreenMessage ("example intro text", 7f); // intro text

        APPscrollconsole blahblahblah = new APPscrollconsole();
        blahblahblah.ShowChatFrames();
        SHGUI.current.AddViewToQueue(blahblahblah);

        // Other Messages
        blahblahblah.AddOtherMessage ("USERNAME", "He says something normal");
        blahblahblah.AddOtherMessage ("USERNAME", "^Fr^M3^CrHE SAYS SOMETHING SLOW IN RED FRAME AND RED COLOR.^M0 Red frame symbol should go at VERY start, otherwise the frame will blink in normal color. This is a hack.");

        // Me Messages
        blahblahblah.AddMyMessage ("", "You say something something something something something something something something something");
        blahblahblah.AddMyMessageChatOverride ("", "This overrides what you said. Then some wait.");

        blahblahblah.AddWait (0.1f);
        blahblahblah.AddTextToQueueCentered ("PLEASE DON'T TELL EVERYTHING TO YOUR FRIEND", 0.3f, 'r');
        // The message texts label ^W9 as a long pause and, further down, ^w9 as a short one.
        blahblahblah.AddOtherMessage("on", "Wait for it...^W9Long Pause!");
        blahblahblah.AddMyMessage("", "You respond normally");
        blahblahblah.AddTextToQueue("SYSTEM LINE BETWEEN CHATS, from right");
        blahblahblah.AddTextToQueueCentered("SYSTEM LINE BETWEEN CHATS, centered, long wait", 5f);
        blahblahblah.AddOtherMessage("", "^w9Short Pause! ^w9.^w9.^w9.^w9.^w9.^w9.^w9.^w9.^w9.^w9.^w9");

        blahblahblah.AddMyMessage("", "^CbYou start ^Fbtalking in colors");

        // More
        blahblahblah.AddControlCommand("nolabels");
        // After the player's quit, the same console carries on with the hacking part.
        blahblahblah.AddMyQuit();
        blahblahblah.AddEmptyLine(0f);

        blahblahblah.AddTextToQueueCentered("NOW HACKING BEGINS", 0.5f);
        blahblahblah.AddEmptyLine(0f);

        blahblahblah.AddPrompterToQueue("THIS WILL WRITE ITSELF JUST LIKE NORMAL CHAT, BUT WITH NO FRAMES.^CrALL COLORING, WAITING AND ^W9SPEED COMMANDS ^M8SHOULD WORK.^M0 BREAKING IN LINES CAN BE MESSED UP, SO HANDLE WITH EXTREME CARE");
        blahblahblah.AddInteractivePrompterToQueue("THIS IS A COMPUTER COMMAND TO INITIALIZE HACKING", ":>");

        blahblahblah.AddTextToQueueCentered("Centered ASCII art", 0.5f, 'g');
        // The whole art goes in as one queued text with a delay of 2; compare the line-by-line
        // version below.
        blahblahblah.AddTextToQueue(SHGUI.current.GetASCIIartByName("cubes"), 2f, 'w');

        blahblahblah.AddTextToQueueCentered("Centered ASCII art line by line", 0.5f, 'g');
        AsciiArtLineByLine(blahblahblah, "pr0n39", 0.1f, 'w', true);

        blahblahblah.AddTextToQueueCentered("Scrramble line by line centered", 0.5f, 'g');
        AsciiArtLineByLine(blahblahblah, "scramble", 0.01f, 'z', true);

        // The delays add up to 2.5 for these five lines and to 0.75 for the fifteen below.
        for(int i=0; i < 5; i++){
            blahblahblah.AddTextToQueue("TEXT WITH .5f DELAY", 0.5f);
        }
        for(int i=0; i < 15; i++){
            blahblahblah.AddTextToQueue("TEXT WITH .05f DELAY", 0.05f);
        }

        for(int i=0; i < 50; i++){
            // Each of the 50 lines is red or white on a separate coin flip of Random.value.
            if(UnityEngine.Random.value>0.5f)
                blahblahblah.AddTextToQueue("SUPERHOTSUPERHOTSUPERHOTSUPERHOTSUPERHOTSUPERHOTSUPERHOTSUPERHOTSUPERHOTSUPERHOTSUPERHOTSUPERHOT", 0.01f, 'r');
            else blahblahblah.AddTextToQueue("SUPERHOTSUPERHOTSUPERHOTSUPERHOTSUPERHOTSUPERHOTSUPERHOTSUPERHOTSUPERHOTSUPERHOTSUPERHOTSUPERHOT", 0.01f, 'w');
        }
        blahblahblah.overrideFadeOutSpeed = 10000f;
        SHGUI.current.AddViewToQueue(new APPnextlevel(""));
    }
}
