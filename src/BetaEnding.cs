/// <summary>
/// Derives straight from MonoBehaviour rather than ConsoleScriptBase. It queues one
/// APPprompterlines view with a fixed message and an endingDelay of 5, then attaches a piOsMenu to
/// the same GameObject.
/// </summary>
public class BetaEnding : UnityEngine.MonoBehaviour
{
	void Start () {
		APPprompterlines prompter = new APPprompterlines(""
			+ "^M3And yet^W1...^M1 After being thrown out by|the SUPERHOT system,^W1 you come back.|"
			+ "What did you expect?^W9|"
			+ "You think it's some kind of a^M3 game?|^W6|^M0"
			+ "OF COURSE IT IS!^M1^W9 "
			+ "But it's not complete ^M3YET.|"
			+ "|"
			+ "Stay tuned for the epic conclusion of|the SUPERHOT story!|"
			+ "|"
			+ "Coming in 2015.|"
			+ "|"
			+ "In the meantime, check out the endless mode|and play around with the gameplay modifiers.|"
			+ "|"
			+ "Thank you for your support!|"
			+ "|"
			+ "Press ESC for menu."
		);

		prompter.endingDelay = 5f;
		SHGUI.current.AddViewToQueue (prompter);

		// Unlike the ConsoleScriptBase menu helpers, this menu hides the exploit but keeps the
		// play-last entry, and ForceStart gets no tag lists.
		piOsMenu menu = gameObject.AddComponent<piOsMenu> ();
		menu.dontShowExploit = true;
		menu.dontShowPlayLast = false;
		menu.ForceStart (true);
	}
		
	void Update () {
	}
}
