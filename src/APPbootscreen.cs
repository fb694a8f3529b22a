/*
 * Builds a scripted boot sequence as items in the scroll console's queue: a launch sound, four
 * check lines (two marked failed when broken), a run of quick blank lines, a logo sound, the logo
 * art line by line, a translated description, a blinking launch message and a three-second wait.
 * In the broken variant different clips play and the text is scrambled. Enter closes the screen
 * only after the queue has drained.
 */
using Assets.Scripts.Utilities;
using System;
using UnityEngine;


public class APPbootscreen : APPscrollconsole
{
    private bool broken;

    public APPbootscreen(bool broken = false)
    {
        this.broken = broken;

        // Queued as an action, so the launch sound plays when the console reaches it, not when the
        // screen is built.
        AddAction(()=>
        {
            if (broken)
            {
                AudioManager.Instance.PlayClip(AudioManager.AudioClips ["piOSLaunchBroken"],  null, 1,AudioManager.Instance.mixerInterfaceSFX, 128, true, false, true);
            }
            else
            {
                AudioManager.Instance.PlayClip(AudioManager.AudioClips["piOSLaunch"], null, 1, AudioManager.Instance.mixerInterfaceSFX, 128, true, false, true);
            }
        });

        AddPrompterToQueue("^Cw^m9Initializing piOS v2.1.01p" , 0.3f);

        if(!broken)
		{
			AddEmptyLine(0.2f);
			AddPrompterToQueue("^Cz^m9Disk check:^m5^W1^m9 okay.", 0f);
			AddPrompterToQueue("^Cz^m9Memory check:^m5^W1^m9 okay.", 0f);
			AddPrompterToQueue("^Cz^m9VR gear check:^m5^W1^m9 okay.", 0f);
			AddPrompterToQueue("^Cz^m9Network check:^m5^W1^m9 okay.", 0f);
		}
		else
		{
			AddEmptyLine(1f);
			AddPrompterToQueue("^Cz^M1Disk check:^m5^W5^m9 ^Crfailed.", 0f);
			AddPrompterToQueue("^Cz^M1Memory check:^m5^W5^m9 ^Crfailed.", 0f);
			AddPrompterToQueue("^Cz^M1VR gear check:^m5^W5^m9 okay.", 0f);
			AddPrompterToQueue("^Cz^m9Network check:^m5^W1^m9 okay.", 0f);
		}

        // Twenty-four blank lines at 0.03 s each add about 0.72 s of output between the check
        // lines and the logo sound.
        for (int i = 0; i < 24; i++)
        {
            AddEmptyLine(0.03f);
        }

        float lineDelay = 0.1f;

        AddAction(()=>
        {
            if (broken)
            {
                AudioManager.Instance.PlayClip (AudioManager.AudioClips["piOSShowLogoBroken"], null, 1,AudioManager.Instance.mixerInterfaceSFX, 128, true, false, true);
            }
            else
            {
                AudioManager.Instance.PlayClip(AudioManager.AudioClips["piOSShowLogo"], null, 1, AudioManager.Instance.mixerInterfaceSFX, 128, true, false, true);
            }
        });


        AsciiArtLineByLine(this, "piOS_logo", lineDelay, 'w');

        AddTextToQueueCentered("", lineDelay, 'z');

        string descriptionMessage = "piOsBootScreen.01.Description".T();

        if (!broken) AddTextToQueueCentered(descriptionMessage, lineDelay, 'z');
        else AddTextToQueueCentered(descriptionMessage.GetScrambledString(0.75f), lineDelay, 'z');


        string clearString = "";

        clearString = "piOsBootScreen.02.LaunchingFileCommander".T();

        // Seven slots of lineDelay each; only slot 5 holds the blinking message, giving five blank
        // lines before it and one after.
        for (int i = 0; i < 7; i++)
        {
            if (i == 5)
            {
                if (!broken)
                {
                    AddTextToQueueCenteredBlinking(clearString, lineDelay, 'w');
                }
                else
                {
                    AddTextToQueueCenteredBlinking(clearString.GetScrambledString(0.7f), lineDelay, 'w');
                }
            }
            else
            {
                AddEmptyLine(lineDelay);
            }
        }

        AddWait(3);

        killOnEmptyQueue = true;
    }


	public override void ReactToInputKeyboard(SHGUIinput key)
	{
		if(fadingOut)
			return;

		if(key == SHGUIinput.enter)
		{
            // Enter ends the screen only once everything queued, including the three-second wait,
            // has left the queue; earlier presses do nothing.
            if (queue.Count == 0)
            {
                Kill();
            }
		}
	}

    /// <summary>
    /// Queues the named art one line at a time at a shared column centred on the first line's
    /// width: with resolutionX 80 and a 40-character first line, xPoz = 40 - 20 = 20. When broken,
    /// each line is scrambled at 0.95 and roughly one in four gets five leading spaces.
    /// </summary>
    protected void AsciiArtLineByLine(APPscrollconsole console, string artname, float lineDelay, char color) 
    {
        string[] art = SHGUI.current.GetASCIIartByName(artname).Split(new char[] { '\n' });

        int xPoz = SHGUI.current.resolutionX / 2 - art[0].Length / 2;

        for (int i = 0; i < art.Length; i++)
        {
            if (broken)
            {
                string offset = "";
                if (UnityEngine.Random.value > 0.75f)
                    offset = "     ";

                console.AddTextToQueue(offset + art[i].GetScrambledString(0.95f), lineDelay, color, xPoz);
            }
            else
            {
                console.AddTextToQueue(art[i],lineDelay,color,xPoz);
            }
        }
    }

	public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
	{
		if(fadingOut)
			return;


	}
}
