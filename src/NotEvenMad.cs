/*
 * Queues an intermission of an exploit-hint menu, a message, and a framed chat where the other
 * side offers a feature and the player accepts before the chat closes. A second hint menu follows,
 * then the hacking ending in its own console and the next-level view. The views appear in the
 * order they are queued.
 */
using UnityEngine;

public class NotEvenMad : ConsoleScriptBase
{ 
	void Start()
	{ 
		// Only this first menu gets an SHGUIqueuepop subview; the later "nnn" menu does not.
		var menu = AddMenuWithExploitSuggestion("hh", 0.7f); menu.AddSubView(new SHGUIqueuepop());

		var a = new APPmessage().SetQueueSkips(2);
		SHGUI.current.AddViewToQueue(a);

		var chat = new APPscrollconsole();
		chat.ShowChatFrames();
		SHGUI.current.AddViewToQueue(chat);

		chat.AddOtherMessage("", "^Fr^Cr^M3YOUR PERSISTANCE IS ASTOUNDING.");
		chat.AddMyMessage("", "I want to play the game. Nothing more.");
		chat.AddOtherMessage("on", "^Fr^Cr^M3THEN^w6 WE WILL LET YOU USE THE SYSTEM. EVEN MAKE YOU A ^w2\"BETA\"^w2 TESTER OF OUR NEW FEATURE. ^w9IF YOU'RE WILLING TO TAKE A RISK. ");
		chat.AddMyMessage("", "Tell me more.");
		chat.AddOtherMessage("on", "^Fr^Cr^M3DO YOU WANT IT?");
		chat.AddMyMessage("", "I don't even know what it is! What's the risk? Am I the only one who's testing it? How does it work?");
		chat.AddOtherMessage("on", "^Fr^Cr^M3YOU ARE NOT IN A POSITION TO ASK QUESTIONS.^w9 DO YOU WANT IT?");
		chat.AddMyMessage("", "Yes. I do. Just connect me already.");
		chat.AddOtherQuit();

		AddMenuWithExploitSuggestion("nnn", 4f);

		var c = new APPscrollconsole();
		SHGUI.current.AddViewToQueue(c);

		// The hacking ending is written into this fresh, frameless console and not into the chat,
		// which has already quit.
		AddHackingEnding(c, false);

		SHGUI.current.AddViewToQueue(new APPnextlevel(""));
	}
	void Update()
	{

	}
}
