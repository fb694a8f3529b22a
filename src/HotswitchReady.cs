/*
 * Runs an intermission by queuing views in a fixed order: an exploit-hint menu, a message, a
 * framed chat, a second hint menu, a fresh console that receives the hacking ending, and last the
 * next-level view.
 */
using UnityEngine;

public class HotswitchReady : ConsoleScriptBase
{ 
	void Start()
	{ 
		// Only this first menu gets an SHGUIqueuepop subview; the second hint menu further down
		// does not.
		var menu = AddMenuWithExploitSuggestion("\"Hotswitch\" hack is ready. Log in and I'll show you.", 0.7f); menu.AddSubView(new SHGUIqueuepop());

		var a = new APPmessage().SetQueueSkips(2);
		SHGUI.current.AddViewToQueue(a);

		var chat = new APPscrollconsole();
		chat.ShowChatFrames();
		SHGUI.current.AddViewToQueue(chat);

		chat.AddOtherMessage("", "We've got it!");
		chat.AddMyMessage("", "Already? That was fast.");
		chat.AddOtherMessage("on", "It took me two days... You've got any sleep at all? ^W5Whatever, I don't even want to know. \"Hotswitch\" hack is ready.");
		chat.AddMyMessage("", "How does it work?");
		chat.AddOtherMessage("on", "Log in. ^W5I'll show you everything.");
		chat.AddOtherQuit();

		AddMenuWithExploitSuggestion("Log in and test it yourself.", 4f);

		var c = new APPscrollconsole();
		SHGUI.current.AddViewToQueue(c);

		AddHackingEnding(c, false);

		SHGUI.current.AddViewToQueue(new APPnextlevel(""));
	}
	void Update()
	{

	}
}
