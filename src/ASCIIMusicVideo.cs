// Post SUPERHOT pseudo ASCII music video, first plays and then comes the ending
public class ASCIIMusicVideo : ConsoleScriptBase
{
	// Use this for initialization
	void Start () {
		// This first menu gets a queue-pop sub-view with argument 0; the menu built further down
		// gets none.
		AddMenuWithExploitSuggestion("We have to get back and stop them! Use \"H4CK.exe\" to log in again.", 0.7f).AddSubView (new SHGUIqueuepop(0));

		APPmessage message1 = new APPmessage ();
		// This script passes 2 to SetQueueSkips, where the intermission scripts pass 1.
		message1.SetQueueSkips (2);
		SHGUI.current.AddViewToQueue (message1);

		APPscrollconsole blahblahblah = new APPscrollconsole();
		blahblahblah.ShowChatFrames();
		SHGUI.current.AddViewToQueue(blahblahblah);
		// These chat lines are plain English rather than localization keys. The second message,
		// under the label "on", holds only a ^W7 code.
		blahblahblah.AddOtherMessage ("", "NOW ASCII MUSIC VIDEO PLAYS THAT CONNECTS JUMPING INTO SERVER WITH LANDING IN HACKER ROOM ENDING. BRAIN COPYING PART WITH THE FLOATING CABLE IS SHOWN.");
		blahblahblah.AddOtherMessage ("on", "^W7");
		blahblahblah.AddOtherQuit ();

		AddMenuWithExploitSuggestion ("\"H4CK.exe\" is your new crack. Try it out.", 4f);

		APPscrollconsole blahblahblah2 = new APPscrollconsole();
		SHGUI.current.AddViewToQueue(blahblahblah2);

		// AddHackingEnding queues its own long-tunnels next-level view, so two next-level views
		// follow this console.
		AddHackingEnding (blahblahblah2);

		SHGUI.current.AddViewToQueue (new APPnextlevel (""));
	}

	void Update () {
	}
}
