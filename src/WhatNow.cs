/// <summary>
/// Shows a 7-second fullscreen Incoming Message with the character arguments 'z' and 'w', then
/// queues a chat-framed console whose player lines pass a fixed name argument, ends it with
/// AddMyQuit and queues an APPnextlevel view.
/// </summary>
public class WhatNow : ConsoleScriptBase
{
	private void Start()
	{
		this.FullscreenMessage("Incoming Message", 7f, 'z', 'w');
		APPscrollconsole appscrollconsole = new APPscrollconsole();
		appscrollconsole.ShowChatFrames();
		SHGUI.current.AddViewToQueue(appscrollconsole);
		appscrollconsole.AddOtherMessage("on", "Hey dude, you've got a minute?");
		appscrollconsole.AddMyMessage("asksdjas;kj", "No. Can't you see I'm playing? Why do keep nagging me?");
		appscrollconsole.AddOtherMessage("on", "I just wanted to see how're you doing, maybe offer some insight.");
		appscrollconsole.AddMyMessage("asksdjas;kj", "Thanks. Don't need it. Bye.");
		appscrollconsole.AddMyQuit();
		SHGUI.current.AddViewToQueue(new APPnextlevel(""));
	}

	private void Update()
	{
	}
}
