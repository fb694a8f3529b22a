/*
 * Congratulates the player on a beaten challenge with a randomly chosen localized line. It then
 * queues a launch sound and a menu without the exploit, and starts the terminal audio loop at once
 * instead of queueing it.
 */
using System;

public class ChallengePrize : ConsoleScriptBase
{

	// Use this for initialization
	void Start ()
    {
		string secretTextContent = "";

		string[] ss = LocalizationAccessHelperExtensions.ListT ("ChallengePrize.01.AND_ALL_YOU_GET_IS_A_PLAINTEXT").ToArray();

		// The seed is the millisecond part of the current time, so it is in the range 0 to 999.
		UnityEngine.Random.seed = DateTime.Now.Millisecond;
		// Range with int bounds excludes the upper bound, so the index runs from 0 to Length-1. An
		// empty list gives index 0, which throws.
		secretTextContent = ss [UnityEngine.Random.Range (0, ss.Length)];

		string challengeName = LocalizationAccessHelperExtensions.T ("ChallengePrize.01.CHALLENGE_NAME_HERE");
		if (GameplayModifiers.CurrentChallenge != null) {
			challengeName = GameplayModifiers.CurrentChallenge.Name;
		}
		// The challenge name and the chosen line are passed as the first and second format
		// arguments; with no current challenge, the localized placeholder name is used.
		APPprompterlines congrats = new APPprompterlines (string.Format (LocalizationAccessHelperExtensions.T ("ChallengePrize.02.CONGRATULATIONS__YOU_HAVE_BEATEN_INPUT"), challengeName, secretTextContent));
		congrats.endingDelay = 5f;
		SHGUI.current.AddViewToQueue (congrats);

        SHGUIplaysound sound = new SHGUIplaysound(SHGUIsound.piOSLaunch);
        SHGUI.current.AddViewToQueue(sound);

        AddMenuWithoutExploitSuggestion();

		AudioManager.Instance.AudioFadeInTerminalLoop ();
	}

	void Update ()
    {
	}
}
