/*
 * Queues a message view and then a framed chat console, and scripts a conversation into that
 * console. The lines play in the order they are added, closing with an empty line and the other
 * side leaving the chat.
 */
using UnityEngine;

public class HolyGrail : ConsoleScriptBase
{ 
	void Start()
	{ 
		var a = new APPmessage().SetQueueSkips(2);
		SHGUI.current.AddViewToQueue(a);

		// The console is filled after it is queued; the queue holds this same object, so every
		// line added below still reaches it.
		var chat = new APPscrollconsole();
		chat.ShowChatFrames();
		SHGUI.current.AddViewToQueue(chat);

		chat.AddOtherMessage("", "^Fr^Cr^M3YOU HAVE FAILED");
		chat.AddMyMessage("", "What's happening. I can't move. Why can't I restart?");
		chat.AddOtherMessage("on", "^Fr^Cr^M3YOU ARE TOO WEAK. TOO EASY TO CONTROL. YOU'RE OF NO USE TO US.");
		chat.AddMyMessage("", "What are you talking about? I almost had this guy. Let me try one more time.");
		chat.AddOtherMessage("on", "^Fr^Cr^M3WE CAN HELP YOU. GIVE YOU MORE POWER. YOU COULD \"PLAY\" AS MUCH AS YOU'D LIKE.");
		chat.AddMyMessage("", "Sounds cool. Hit me.");
		chat.AddOtherMessage("on", "^Fr^Cr^M3YOU'LL RECEIVE A NEW PROGRAM. ONCE YOU USE IT THERE'S NO TURNING BACK.");
		chat.AddEmptyLine(0f);
		chat.AddOtherQuit();
	}
	void Update()
	{

	}
}
