/// <summary>
/// Shows an interactive chat window 35 wide with the message and a "new message" label. The window
/// is recentred each frame three rows above the screen middle, and the view kills itself when the
/// chat finishes. SetRed clears the label and turns the frame red.
/// </summary>
public class APPnewmessage : SHGUIview{

	SHGUIguruchatwindow chat;

	public void SetRed() {
		chat.SetLabel("");
		chat.frameElement.SetColorRecursive('r' );
	}
	
	public APPnewmessage(string message) {
		Init();
		chat = new SHGUIguruchatwindow();
		chat.SetAlign(SHAlign.Center);
		chat.SetInteractive();
		chat.SetWidth(35);
		chat.SetContent(message);
		chat.SetLabel("APPnewmessage.newMessage.01.NEW_MESSAGE".T());
	
		allowCursorDraw = false;
		AddSubView(chat);
	}
	
	public override void Update() {
		base.Update();
		chat.x = SHGUI.current.resolutionX / 2 - chat.width/2;
		chat.y = SHGUI.current.resolutionY / 2 - 3;
		if (chat.finished) Kill();
	}
	public override void ReactToInputKeyboard(SHGUIinput key)
	{
		base.ReactToInputKeyboard(key);
	}
	public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
	{
		base.ReactToInputMouse(x, y, clicked, scroll);
	}
}
