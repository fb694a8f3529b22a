/// <summary>
/// Intermission queued in order: a menu with a hard-coded exploit suggestion at 0.7f holding an
/// SHGUIqueuepop(0f), a message screen with SetQueueSkips(2), and a chat-framed console with a
/// fixed exchange ending in AddOtherQuit. A second menu with another suggestion at 4f follows, then
/// a plain console that AddHackingEnding fills and an APPnextlevel view, so the next level is
/// reached only after the hacking ending.
/// </summary>
public class WrongPlace : ConsoleScriptBase
{
	private void Start()
	{
		this.AddMenuWithExploitSuggestion("I connected to the wrong channel. I'll keep looking for the right one, you just stay connected.", 0.7f, false, null, null, 1f).AddSubView(new SHGUIqueuepop(0f));
		APPmessage message = new APPmessage();
		message.SetQueueSkips(2);
		SHGUI.current.AddViewToQueue(message);
		APPscrollconsole appscrollconsole = new APPscrollconsole();
		appscrollconsole.ShowChatFrames();
		SHGUI.current.AddViewToQueue(appscrollconsole);
		appscrollconsole.AddOtherMessage("", "It worked?");
		appscrollconsole.AddMyMessage("", "Kinda. I landed in the system but it looked different. Everything was empty and quiet. No enemies, no guns.");
		appscrollconsole.AddOtherMessage("on", "I must have connected to the wrong channel. It's a mess in here.");
		appscrollconsole.AddMyMessage("", "I'll try again and you keep looking for the proper one.");
		appscrollconsole.AddOtherMessage("on", "Ok but you might land in some strange places.");
		appscrollconsole.AddMyMessage("", "Doesn't matter. Keep switching the channels, do what you have to. I don't mind. Just hook me up.");
		appscrollconsole.AddOtherQuit();
		this.AddMenuWithExploitSuggestion("I'll keep connecting you to different channels.", 4f, false, null, null, 1f);
		APPscrollconsole appscrollconsole2 = new APPscrollconsole();
		SHGUI.current.AddViewToQueue(appscrollconsole2);
		this.AddHackingEnding(appscrollconsole2, false);
		SHGUI.current.AddViewToQueue(new APPnextlevel(""));
	}

	private void Update()
	{
	}
}
