/// <summary>
/// Queues a red-coded menu hint with a queue-pop sub-view, a red message, and a short chat ended by
/// the player's quit. Then come a menu with an empty hint, an empty console, the long tunnels
/// next-level view and an empty-named next-level view.
/// </summary>
public class Gold_Teaser_Trailer : ConsoleScriptBase
{
	// Use this for initialization
	void Start () {
		AddMenuWithExploitSuggestion("^Fr^Cr^M1YOU AREN'T VERY SMART. ^W2QUIT ^W2YOU STILL CAN.", 0.1f).AddSubView (new SHGUIqueuepop(0));

		APPmessage message1 = new APPmessage ();
		message1.SetQueueSkips (2);
		message1.SetRed ();
		SHGUI.current.AddViewToQueue (message1);

		APPscrollconsole blahblahblah = new APPscrollconsole();
		blahblahblah.ShowChatFrames();
		SHGUI.current.AddViewToQueue(blahblahblah);
		blahblahblah.AddMyMessage ("USERNAME", "LAZY ASS DEVELOPERS!!!11^W2 WHEN WILL IT COME OUT!?");
		blahblahblah.AddOtherMessage ("USERNAME", "^Fr^Cr^M226.^W202.^W22016^W2");
		blahblahblah.AddMyQuit ();

		// Three custom skip messages are added to the chat console after its quit.
		blahblahblah.AddCustomSkipMessage ("HEAR-ME");
		blahblahblah.AddCustomSkipMessage ("IT'S-FOR-YOUR-OWN-GOOD");
		blahblahblah.AddCustomSkipMessage ("DON'T-PANIC");

		AddMenuWithExploitSuggestion ("", 4f);

		APPscrollconsole blahblahblah2 = new APPscrollconsole();
		SHGUI.current.AddViewToQueue(blahblahblah2);

		AddHackingEnding (blahblahblah2);

		SHGUI.current.AddViewToQueue (new APPnextlevel (""));
	}

	void Update () {
	}
}
