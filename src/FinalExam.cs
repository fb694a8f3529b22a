/// <summary>
/// Queues a menu with a queue-pop sub-view, a message, and a chat in which the player's lines are
/// answered by red-coded lines from the other side. Then come a menu with an exploit hint, an empty
/// console, the long tunnels next-level view and an empty-named next-level view. The dialogue is
/// plain English, not localization keys.
/// </summary>
public class FinalExam : ConsoleScriptBase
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
		blahblahblah.AddMyMessage ("", "Man, I've had the crasiest ride of my life! They let me test this \"Hotswitch\" thing and it is awesome!");

		// A message holding only ^W7, under the label "on", sits between the player's first line
		// and the next.
		blahblahblah.AddOtherMessage ("on", "^W7");
		blahblahblah.AddMyMessage ("", "Hey, you there?");
		blahblahblah.AddOtherMessage ("on", "^Fr^Cr^M3YOUR FIREND WON'T ANSWER YOU ANYMORE.");
		blahblahblah.AddMyMessage ("", "What did you do to him?");
		blahblahblah.AddOtherMessage ("on", "^Fr^Cr^M3WE DON'T WANT ANYTHING TO DISTRACT YOU.");
		blahblahblah.AddMyMessage ("", "I understand.");
		blahblahblah.AddOtherMessage ("on", "^Fr^Cr^M3GOOD. WE HAVE A CHALLENGE FOR YOU. PROVE YOUR WORTH AND MAYBE YOU'LL BECOME ONE OF US.");
		blahblahblah.AddOtherQuit ();

		AddMenuWithExploitSuggestion ("\"H4CK.exe\" is your new crack. Try it out.", 4f);

		APPscrollconsole blahblahblah2 = new APPscrollconsole();
		SHGUI.current.AddViewToQueue(blahblahblah2);

		AddHackingEnding (blahblahblah2);

		SHGUI.current.AddViewToQueue (new APPnextlevel (""));
	}

	void Update () {
	}
}
