/*
 * Runs the end credits. It unlocks folder tag 1337 and saves, then queues a credits console filled
 * from the "credits" ASCII art with a hidden, non-interactive music sub-view. After that come two
 * unskippable views separated by a short temp view, a congratulations prompter, a launch sound and
 * a menu without the exploit.
 */
using System;
using System.Collections.Generic;

using Utilities;
using Utilities.CameraEffects;

public class Credits : ConsoleScriptBase
{
	// Use this for initialization
	void Start () {
		CameraEffectsManager.Instance["BlackMenuIn"].Play();

		SaveManager.Instance.AddUnlockedFolderTag(1337);
		// Save runs at Start, before any credits view is queued.
		SaveManager.Instance.Save ();

		APPcreditconsole credits = new APPcreditconsole ();

		string[] lines = SHGUI.current.GetASCIIartByName ("credits").Split ('\n');
		// One empty line goes in ahead of the art lines.
		credits.AddMessageToDisplay ("");
		for (int i = 0; i < lines.Length; ++i) {
			credits.AddMessageToDisplay (lines [i]);
		}

		credits.mute = true;

		AppMusic credmusic = new AppMusic ("psyPawlowaAudio3", false, 0.5f, 0f){ APPINSTRUCTION = {hidden=true}, APPLABEL = {hidden=true}, APPFRAME= {hidden=true} };
		credmusic.allowInteraction = false;

		credits.AddSubView (credmusic);
		credits.SetStartDelay (13.5f);
		credits.SetStartIndex (9);
		SHGUI.current.AddViewToQueue (credits);
		SHGUI.current.AddViewToQueue (new APPmindcopyoutflow ().SetAllowSkip(false));
		SHGUI.current.AddViewToQueue (new SHGUItempview (0.5f).SetCursorDraw(false));
		SHGUI.current.AddViewToQueue (new APPrecruit2 ().SetAllowSkip(false));

		APPprompterlines congrats = new APPprompterlines (LocalizationAccessHelperExtensions.T ("CREDITS_CONGRATULATIONS_INPUT"));
		congrats.endingDelay = 5f;
		SHGUI.current.AddViewToQueue (congrats);

		SHGUIplaysound sound = new SHGUIplaysound(SHGUIsound.piOSLaunch);
		SHGUI.current.AddViewToQueue(sound);

		List<int> challenges = new List<int> { 1, 1337 };
		List<int> exploits = new List<int> { 1337 };
		// The menu allows tags 1 and 1337, marks 1337, the tag unlocked above, as downloaded, and
		// uses a download speed of 0.4.
		AddMenuWithoutExploitSuggestion (allowedTags: challenges, downloadedTags: exploits, downloadSpeed: 0.4f);
	}

	void Update () {
	}
}
