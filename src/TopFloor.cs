/// <summary>
/// Queues an APPmessage with SetQueueSkips(2) and then a chat-framed scroll console, and fills that
/// console after queueing it with a hard-coded four-line exchange between the other side and the
/// player that closes with AddOtherQuit; Update is empty.
/// </summary>
public class TopFloor : ConsoleScriptBase
{
	private void Start()
	{
		APPmessage message = new APPmessage();
		message.SetQueueSkips(2);
		SHGUI.current.AddViewToQueue(message);
		APPscrollconsole appscrollconsole = new APPscrollconsole();
		appscrollconsole.ShowChatFrames();
		SHGUI.current.AddViewToQueue(appscrollconsole);
		appscrollconsole.AddOtherMessage("", "It's the top floor. CEO's sitting in the last room.");
		appscrollconsole.AddMyMessage("", "He must be shitting his pants now. They didn't think we'll get this far.");
		appscrollconsole.AddOtherMessage("on", "Yeah! Show him what we've got.");
		appscrollconsole.AddMyMessage("", "We'll stop it once and for all!");
		appscrollconsole.AddOtherQuit();
	}

	private void Update()
	{
	}
}
