/*
 * Queues an intermission with an exploit-hint menu, a message and a framed chat ending with the
 * other side quitting. A second hint menu follows, then a fresh console that receives the hacking
 * ending, and finally the next-level view.
 */
using UnityEngine;

public class LetsGo : ConsoleScriptBase
{ 
	void Start()
	{ 
		var menu = AddMenuWithExploitSuggestion("We're ready to storm the Tower.", 0.7f); menu.AddSubView(new SHGUIqueuepop());

		var a = new APPmessage().SetQueueSkips(2);
		SHGUI.current.AddViewToQueue(a);

		var chat = new APPscrollconsole();
		chat.ShowChatFrames();
		SHGUI.current.AddViewToQueue(chat);

		chat.AddOtherMessage("", "The hack works? Got used to it?");
		chat.AddMyMessage("", "Getting the hang of it. I'm ready for more.");
		chat.AddOtherMessage("on", "Then let's hit the Tower. We strike down their CEO and they'll be helpless.");
		chat.AddMyMessage("", "Right! Plug me in and we'll show them who's the boss.");
		chat.AddOtherQuit();

		// Same text as the first menu, but with 4 instead of 0.7 and no SHGUIqueuepop subview.
		AddMenuWithExploitSuggestion("We're ready to storm the Tower.", 4f);

		var c = new APPscrollconsole();
		SHGUI.current.AddViewToQueue(c);

		AddHackingEnding(c, false);

		SHGUI.current.AddViewToQueue(new APPnextlevel(""));
	}
	void Update()
	{

	}
}
