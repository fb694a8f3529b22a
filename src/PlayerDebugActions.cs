/*
 * Debug input for the player. While MainDebug.active is true, Period toggles lockLookShifter and
 * BackQuote opens the console app when none is open. Holding Comma sets the time shifter's
 * modifier to 0.5, whether or not debug is active.
 */
using UnityEngine;
using Utilities.CameraEffects;
using Random = UnityEngine.Random;

public class PlayerDebugActions : MonoBehaviour
{
	public static bool lockLookShifter;

	public InstantTimeShifter fastForward;

	// Use this for initialization
	void Start()
	{
		// Update uses this shifter every frame, so Start must run first.
		fastForward = TimeControl.GetNewInstantTimeShifter();
		lockLookShifter = false;

	}
	
	// Update is called once per frame
	void Update ()
	{
		if (MainDebug.active)
		{
			if (Input.GetKeyDown(KeyCode.Period))
				lockLookShifter = !lockLookShifter;

			if (Input.GetKeyDown(KeyCode.BackQuote))
			{
				// Launching happens only when no console instance exists, so a second press does
				// not open another.
				if (AppSHConsole.Instance == null)
				{
					SHGUI.current.LaunchAppByName("AppSHConsole");
					AppSHConsole.Instance.PlayGameMenuOutOnExit = true;
					CameraEffectsManager.Instance["GameMenuIn"].Play();
				}
			}
		}

		if (Input.GetKey(KeyCode.Comma))
		{
			fastForward.CurrentTimeModifier = 0.5f;
		}
		else
		{
			fastForward.CurrentTimeModifier = 0;
		}
	}
}
