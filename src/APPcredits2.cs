/*
 * Plays a timed credits sequence built entirely in the constructor. A hidden video player and a
 * hidden ASCII morph background are added first. Then a scroll console gets its whole queue of
 * waits, actions, credit lines and backer lines in one pass. A full-screen black rect covers the
 * view until an action queued after the first wait kills it and shows the morph background. Escape
 * kills the view.
 */
using System;
using UnityEngine;

public class APPcredits2 : SHGUIview
{
    private APPscrollconsole console;

    private APPvideo video;

    private AppAsciiMorph asciiMorphBackground;

    public APPcredits2()
    {
        Init();
        this.allowCursorDraw = false;
        AddVideoPlayback();
        this.asciiMorphBackground = (this.AddSubView(new AppAsciiMorph()) as AppAsciiMorph);
        this.asciiMorphBackground.hidden = true;
        AddScrollConsole();
    }

    private void AddVideoPlayback()
    {
        // Every visible part of the player is hidden and drawVideo is turned off, so the video is
        // kept as a subview without showing its frames.
        this.video = new APPvideo("psypawlowa", true, 1f, 0f)
        {
            APPINSTRUCTION = 
            {
                hidden = true
            },
            APPLABEL = 
            {
                hidden = true
            },
            APPFRAME = 
            {
                hidden = true
            },
            progressBar = 
            {
                hidden = true
            }
        };
        this.video.drawVideo = false;
        AddSubView(this.video);
    }

    private void AddScrollConsole()
    {
        this.console = new APPscrollconsole();
        this.console.HideChatFrames();
        this.console.skippable = true;
        this.console.leaveChatLocalizedString = "SKIP_ASCII_INPUT";
        AddSubView(this.console);
        // The rect is kept only in this local, which the delegate below captures; that delegate is
        // the only code that kills it.
        SHGUIview blackRect = AddSubView(new SHGUIrect(0, 0, SHGUI.current.resolutionX, SHGUI.current.resolutionY, '0', '█', 2));
        // Queued entries run in the order they are added, so anything queued before this 13.15 s
        // wait would play over the black screen.
        this.console.AddWait(13.15f);
        this.console.AddAction(delegate
        {
            blackRect.Kill();
            this.asciiMorphBackground.hidden = false;
        });
        AddCreditedLine("GALLARIX", "");
        this.console.AddEmptyLine(0f);
        AddCreditedLine("game director", "Adam Brooks");
        AddCreditedLine("art director", "Leo Hartman");
        AddCreditedLine("programming", "Sam Fielding");
        AddCreditedLine("programming", "Noah Grant");
        AddCreditedLine("story", "Owen Pratt");
        AddCreditedLine("business", "Ray Dalton");
        // Queued among the credit lines, so the console switches to showing only its quit
        // instructions at this point of playback.
        this.console.AddAction(delegate
        {
            this.console.ShowOnlyQuitInstructions();
        });
        AddCreditedLine("PR", "Eli Barnes");
        AddCreditedLine("level design", "Nico Vale");
        AddCreditedLine("3d art", "Tim Hale");
        AddCreditedLine("3d art", "Carl Winters");
        AddCreditedLine("sound", "Max Holden");
        AddCreditedLine("additional animations", "Example Motion Studio");
        // Names are split on '|', so the trailing pipes give five empty names, each printed as a
        // blank line at the 0.5 s step.
        AddCreditedLine("additinal credits", "Ian Shore|Dan Mercer|Kyle Ashford|Ben Lowry|Ross Keller|||||");
        this.console.AddPrompterToQueue("^Cw Huge thanks to all you guys, our beta backers :)!", 0.1f);
        this.console.AddEmptyLine(0.1f);
        this.console.AddEmptyLine(0.1f);
        this.console.AddEmptyLine(0.1f);
        this.console.AddWait(3f);
        // The text loaded from the backerlist resource is split into lines and word-wrapped by
        // AddBackers.
        AddBackers(Resources.Load("backerlist").ToString());
        this.console.AddEmptyLine(0.5f);
        this.console.AddEmptyLine(0.5f);
        this.console.AddEmptyLine(0.5f);
        this.console.AddEmptyLine(0.5f);
        this.console.AddEmptyLine(0.5f);
        this.console.AddPrompterToQueue(" THANKS FOR YOUR SUPPORT. YOU ARE AWESOME.", 0.1f);
        this.console.AddPrompterToQueue(" THIS GAME WOULDN'T BE POSSIBLE WITHOUT YOU.", 0.1f);
        this.console.AddPrompterToQueue(" GALLARIX TEAM SALUTES YOU.", 0.1f);
    }

    private void AddBackers(string backers)
    {
        // Splitting only on '\n' leaves any '\r' at the end of each line.
        string[] lines = backers.Split('\n');
        int maxLineLength = 54;
        for (int i = 0; i < lines.Length; i++)
        {
            if (lines[i].Length < maxLineLength)
            {
                this.console.AddPrompterToQueueFaster("^Cw " + lines[i], 0.5f);
            }
            else
            {
                string[] words = lines[i].Split(' ');
                string str = " ";
                for (int j = 0; j < words.Length; j++)
                {
                    // The check doesn't count the joining space, so a chunk can reach
                    // maxLineLength + 1. Example: with two 30-character words, the first makes str
                    // 32 long; 32 + 30 > 54 flushes it, and the second word starts the next chunk.
                    if (str.Length + words[j].Length > maxLineLength)
                    {
                        this.console.AddPrompterToQueueFaster("^Cw " + str, 0.5f);
                        str = words[j];
                    }
                    else
                    {
                        str = str + " " + words[j];
                    }
                }
                // The last chunk is always flushed after the loop, using "^Cw" with no space after
                // it.
                this.console.AddPrompterToQueueFaster("^Cw" + str, 0.5f);
            }
        }
    }

    private void AddCreditedLine(string thing, string person)
    {
        this.console.AddPrompterToQueue("^Cw " + thing, 0.1f).backColor = 'x';
        // Splitting "" yields one empty name, so a title such as GALLARIX is followed by one blank
        // line.
        string[] names = person.Split('|');
        int i = 0;
        for (; i < names.Length; i++)
        {
            this.console.AddPrompterToQueue("^Cw " + names[i], names.Length <= 1 ? 0.1f : 0.5f).backColor = 'x';
        }
        // After the loop i equals names.Length, so an even name count, such as 2 or the 10 entries
        // of the pipe list, gets an extra short blank line before the 2 s gap.
        if (i % 2 == 0)
        {
            this.console.AddEmptyLine(0.1f);
        }
        this.console.AddEmptyLine(2f);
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
