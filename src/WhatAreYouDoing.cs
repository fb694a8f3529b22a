/// <summary>
/// Queues an APPmessage titled INCOMING MESSAGE with SetQueueSkips(1) and a chat-framed console,
/// then scripts a hard-coded exchange in which every other-side line is in capitals and begins with
/// the same ^ code prefix. The console's fade-out speed is set to float.MaxValue before
/// AddOtherQuit is added. Start also configures an AppLoadingTunnel with direction true, a
/// 15-second timeout and float.MaxValue fade-in speed; Update is empty.
/// </summary>
public class WhatAreYouDoing : ConsoleScriptBase
{
	private void Start()
	{
		APPmessage appmessage = new APPmessage("INCOMING MESSAGE");
		appmessage.SetQueueSkips(1);
		SHGUI.current.AddViewToQueue(appmessage);
		APPscrollconsole appscrollconsole = new APPscrollconsole();
		appscrollconsole.ShowChatFrames();
		SHGUI.current.AddViewToQueue(appscrollconsole);
		appscrollconsole.AddOtherMessage("", "^Fr^M2^CrTHAT IS ENOUGH.");
		appscrollconsole.AddMyMessage("", "Why? You told me I can use the system. What's this all about?");
		appscrollconsole.AddOtherMessage("on", "^Fr^M2^CrYOU DO REALISE THAT'S NOT OUR HQ YOU'RE STORMING?");
		appscrollconsole.AddMyMessage("", "I'm not stupid you know. I get it. You choose the places I go to. You would't send me to destroy your own building.");
		appscrollconsole.AddOtherMessage("on", "^Fr^M2^CrYOU DO NOT CARE WHERE YOU ARE. YOU DO NOT CARE WHO YOU KILL.");
		appscrollconsole.AddMyMessage("", "Listen. I'm not really into this whole plot thing. I just want to shoot some red guys. You're going to let me do my thing or what?");
		appscrollconsole.AddOtherMessage("on", "^Fr^M2^CrWE'LL SEE IF YOU ARE TRULY READY. REACH THE TOP. KILL THE CEO. YOU'LL BE REWARDED.");
		appscrollconsole.overrideFadeOutSpeed = float.MaxValue;
		appscrollconsole.AddOtherQuit();
		AppLoadingTunnel appLoadingTunnel = new AppLoadingTunnel();
		appLoadingTunnel.direction = true;
		appLoadingTunnel.timeout = 15f;
		appLoadingTunnel.overrideFadeInSpeed = float.MaxValue;
	}

	private void Update()
	{
	}
}
