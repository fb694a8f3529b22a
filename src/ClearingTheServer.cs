/// <summary>
/// Plays the recorded text "TunnelsLong" on top of the other views as soon as the script starts.
/// Once it reports finished, Update raises its fade-out speed and kills it.
/// </summary>
public class ClearingTheServer : ConsoleScriptBase
{
    private APPplayrecordedtext tunnels;

	void Start () {
		tunnels = new APPplayrecordedtext("TunnelsLong");
		SHGUI.current.AddViewOnTop (tunnels);
    }

	public void Update(){
		if (tunnels.finished) {
			tunnels.overrideFadeOutSpeed = 100f;
			tunnels.Kill ();
		}
	}

	/// <summary>
	/// Builds a left-aligned interactive chat window 35 wide at x 3, y 16. The caller must add it
	/// to a view.
	/// </summary>
	private SHGUIguruchatwindow GetMessageSzyteNaMiare (string message){
	    SHGUIguruchatwindow dummyMessage = new SHGUIguruchatwindow(null);
		dummyMessage.SetAlign(SHAlign.Left);
		dummyMessage.SetInteractive ();
		dummyMessage.SetWidth (35);
		dummyMessage.SetContent (message);
		dummyMessage.SetLabel("");
		dummyMessage.x = 3;
		dummyMessage.y = 16;
		dummyMessage.ShowInstantPunchIn();
		return dummyMessage;

	}
}
