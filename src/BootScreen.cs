/*
 * Plays the black-menu camera effect, then queues the boot screen followed by an empty-named
 * next-level view.
 */
using Utilities;
using Utilities.CameraEffects;

public class BootScreen : ConsoleScriptBase
{

	// Use this for initialization
	void Start () {
		CameraEffectsManager.Instance ["BlackMenuIn"].Play ();
		SHGUI.current.AddViewToQueue (new APPbootscreen(false));
		SHGUI.current.AddViewToQueue (new APPnextlevel(""));
	}

	void Update () {
	}
}
