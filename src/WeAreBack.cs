/// <summary>
/// Queues an APPmessage with SetQueueSkips(2) followed by a chat-framed scroll console, then
/// scripts a hard-coded exchange in which the other side's lines alternate with the player's, the
/// later ones passing "on" as their first argument, and closes it with AddOtherQuit. Update is
/// empty, so all of the scene's behaviour is set up once in Start.
/// </summary>
public class WeAreBack : ConsoleScriptBase
{
	private void Start()
	{
		APPmessage message = new APPmessage();
		message.SetQueueSkips(2);
		SHGUI.current.AddViewToQueue(message);
		APPscrollconsole appscrollconsole = new APPscrollconsole();
		appscrollconsole.ShowChatFrames();
		SHGUI.current.AddViewToQueue(appscrollconsole);
		appscrollconsole.AddOtherMessage("", "I think we've just found our exploit.");
		appscrollconsole.AddMyMessage("", "Choosing the host in the beginning? That was amazing. I wish I could do this more than once.");
		appscrollconsole.AddOtherMessage("on", "My thoughts exactly. If we include it in our crack we can take them on anytime. And I mean physically.");
		appscrollconsole.AddMyMessage("", "Like in real life? You want to go live?");
		appscrollconsole.AddOtherMessage("on", "Yeah. I'll switch it on so that you can use it anytime. Practise a bit and we storm their HQ.");
		appscrollconsole.AddMyMessage("", "Awesome! My body is ready.");
		appscrollconsole.AddOtherQuit();
	}

	private void Update()
	{
	}
}
