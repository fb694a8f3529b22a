/// <summary>
/// Queues in order a menu with a queue-pop sub-view, a message, a chat whose plain-text lines
/// describe the scene to be shown, a menu with a hint, an empty console, the long tunnels
/// next-level view and an empty-named next-level view. ASCIIMusicVideo runs the same sequence with
/// other chat text.
/// </summary>
public class BrainCopyingStub : ConsoleScriptBase
{
	// Use this for initialization
	void Start () {
		AddMenuWithExploitSuggestion("We have to get back and stop them! Use \"H4CK.exe\" to log in again.", 0.7f).AddSubView (new SHGUIqueuepop(0));

		APPmessage message1 = new APPmessage ();
		message1.SetQueueSkips (2);
		SHGUI.current.AddViewToQueue (message1);

		APPscrollconsole blahblahblah = new APPscrollconsole();
		blahblahblah.ShowChatFrames();
		SHGUI.current.AddViewToQueue(blahblahblah);
		blahblahblah.AddOtherMessage ("", "PLAYER NOW ENTERS XCOPY.EXE TO COPY HIS BRAIN. FIRST PART OF ASCII ANIM PLAYS.");
		blahblahblah.AddOtherMessage ("on", "^W7");
		blahblahblah.AddOtherQuit ();

		AddMenuWithExploitSuggestion ("\"H4CK.exe\" is your new crack. Try it out.", 4f);

		APPscrollconsole blahblahblah2 = new APPscrollconsole();
		SHGUI.current.AddViewToQueue(blahblahblah2);

		AddHackingEnding (blahblahblah2);

		SHGUI.current.AddViewToQueue (new APPnextlevel (""));
	}

	void Update ()
    {
	}
}
