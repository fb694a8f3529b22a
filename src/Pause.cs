/*
 * Sends the player from a level back to the menu when the leave input is pressed, saving the
 * current level first. The exit runs in stages, with a reversed camera effect at once, then queued
 * callbacks at 0.1 and 0.6 seconds.
 */
using InputSystem;
using UnityEngine;
using Assets.Scripts.Utilities;

public class Pause : MonoBehaviour
{

	public static bool PAUSED;
	public bool MenuAllowed = true;
	public static Pause Instance;

	void Awake(){
		
		Instance = this;
	}

	void Update()
	{

		if (!SHInput.general.GetInput().LeaveToMenu)
			return;
		// Nothing happens unless the player's AllowNextLevel check passes.
		if (!BralarixPlayer.Current.AllowNextLevel ())
			return;
			if (MenuAllowed)
				ExitToMenu();
		else {
			Utilities.CameraEffects.CameraEffectsManager.Instance ["StaticPunch"].Play ();
		}	
	}

    public void ExitToMenu()
    {
		SaveManager.Instance.SaveData ["lastPlayedLevel"] = LevelSetup.CurrentLevelInfo;
		SaveManager.Instance.Save();
        // Cleared so later presses play the punch effect rather than start a second exit.
        MenuAllowed = false;
		TextManager.THIS.Clear ();

		Utilities.CameraEffects.CameraEffectsManager.Instance ["HotswitchRealtime"].TimeScale = 4;
		Utilities.CameraEffects.CameraEffectsManager.Instance ["HotswitchRealtime"].Play (Utilities.CameraEffects.PlayMode.Reversed);
		DelayedInvokeMarshal.Instance.Enqueue (() => {

			CyberspaceFlowControl.PrepareForAsciiOverlay ();
			var sh = SHGUI.current.LaunchAppByName ("AppHotswitch") as AppHotswitch;
			sh.IsFilling = true;
			sh.PlayScrambleOutSound ();
		},0.1f, true);

		DelayedInvokeMarshal.Instance.Enqueue (() => {
			SHGUI.current.TurnBackgroundOn(true);
			TextManager.THIS.Clear ();
			SaveManager.Instance.SetValue("menuStartInterpolator", "TerminalIn");
			SHGUI.current.LaunchLevelAppTunnels("SHMenu", false, 1f);

			MainDebug.hideUI = BralarixPlayer.Current.cachedphotoMode;

		}, 0.6f,true);
    }
}
