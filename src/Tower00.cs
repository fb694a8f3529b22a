/// <summary>
/// On Start shows an interactable LAST STOP popup on top with no display delay and moved to the
/// top, then configures an AppLoadingTunnel with direction true, a 15-second timeout and
/// float.MaxValue fade-in speed.
/// </summary>
public class Tower00 : ConsoleScriptBase
{
	private void Start()
	{
		APPingamepopup appingamepopup = new APPingamepopup("LAST STOP");
		appingamepopup.SetInteractable(true);
		appingamepopup.moveToTop = true;
		appingamepopup.waitBeforeDisplay = 0f;
		SHGUI.current.AddViewOnTop(appingamepopup);
		AppLoadingTunnel appLoadingTunnel = new AppLoadingTunnel();
		appLoadingTunnel.direction = true;
		appLoadingTunnel.timeout = 15f;
		appLoadingTunnel.overrideFadeInSpeed = float.MaxValue;
	}

	private void Update()
	{
	}
}
