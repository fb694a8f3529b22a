/*
 * Queues an exploit-hint menu naming "H4CK.exe" and a message, then a short framed chat that ends
 * with the other side quitting. A second hint menu follows, then the hacking ending in a new
 * console and the next-level view.
 */
using UnityEngine;

public class OneOfUsStub : ConsoleScriptBase
{ 
	void Start()
	{ 
		var menu = AddMenuWithExploitSuggestion("We have to get back and stop them! Use \"H4CK.exe\" to log in again.", 0.7f); menu.AddSubView(new SHGUIqueuepop());

		var a = new APPmessage().SetQueueSkips(2);
		SHGUI.current.AddViewToQueue(a);

		var chat = new APPscrollconsole();
		chat.ShowChatFrames();
		SHGUI.current.AddViewToQueue(chat);

		chat.AddOtherMessage("", "HERE IS AN ANIMATION OF PLAYER'S BRAIN BEING DELETED AND TRANSITION TO CREDITS");
		chat.AddOtherMessage("on", "^W7");
		chat.AddOtherQuit();

		// Unlike the first menu, this one uses 4 instead of 0.7 and gets no SHGUIqueuepop subview.
		AddMenuWithExploitSuggestion("\"H4CK.exe\" is your new crack. Try it out.", 4f);

		var c = new APPscrollconsole();
		SHGUI.current.AddViewToQueue(c);

		AddHackingEnding(c, false);

		SHGUI.current.AddViewToQueue(new APPnextlevel(""));
	}
	void Update()
	{

	}
}
