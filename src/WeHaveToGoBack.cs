/// <summary>
/// Intermission that queues its views in order. First comes a menu with an empty exploit suggestion
/// at 0.7f that holds an SHGUIqueuepop(0f), then a message screen with SetQueueSkips(2) and a
/// chat-framed console with a hard-coded exchange ending in AddOtherQuit. It then adds a second
/// menu whose suggestion text uses 4f, a plain console that AddHackingEnding fills, and finally an
/// APPnextlevel view. Every other-side line here passes "on" as its first argument and every player
/// line an empty string.
/// </summary>
public class WeHaveToGoBack : ConsoleScriptBase
{
	private void Start()
	{
		this.AddMenuWithExploitSuggestion("", 0.7f, false, null, null, 1f).AddSubView(new SHGUIqueuepop(0f));
		APPmessage message = new APPmessage();
		message.SetQueueSkips(2);
		SHGUI.current.AddViewToQueue(message);
		APPscrollconsole appscrollconsole = new APPscrollconsole();
		appscrollconsole.ShowChatFrames();
		SHGUI.current.AddViewToQueue(appscrollconsole);
		appscrollconsole.AddOtherMessage("on", "You ok man? You've been gone for days. I'm kinda worried about you.");
		appscrollconsole.AddMyMessage("", "Is this chat safe?");
		appscrollconsole.AddOtherMessage("on", "Yeah, of course.");
		appscrollconsole.AddMyMessage("", "They're watching me. The Devs are watching me and they won't let me get back into the game.");
		appscrollconsole.AddOtherMessage("on", "You must've pissed them off.");
		appscrollconsole.AddMyMessage("", "Maybe. I don't know. Whatever. They can't just ban me like that. I have a right to play that game. Can you get me back in?");
		appscrollconsole.AddOtherMessage("on", "I couldn't access new levels since last week. Those bastards locked me out too. But I can try connecting you directly to their system. Maybe you'll find some exploits there.");
		appscrollconsole.AddMyMessage("", "Sounds great. Hit me.");
		appscrollconsole.AddOtherQuit();
		this.AddMenuWithExploitSuggestion("I changed some paths in \"Superhot.exe\". Use it like laways.", 4f, false, null, null, 1f);
		APPscrollconsole appscrollconsole2 = new APPscrollconsole();
		SHGUI.current.AddViewToQueue(appscrollconsole2);
		this.AddHackingEnding(appscrollconsole2, false);
		SHGUI.current.AddViewToQueue(new APPnextlevel(""));
	}

	private void Update()
	{
	}
}
