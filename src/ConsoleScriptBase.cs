/*
 * Base MonoBehaviour for the level console scripts, with helpers that build their sequences on
 * SHGUI.current: queued messages, scrolling-console text and ASCII art, tunnel next-level views,
 * and piOsMenu menus. Each menu helper attaches a fresh piOsMenu to the script's GameObject and
 * returns the view from ForceStart, so scripts can chain AddSubView or AddTransferInfo. The
 * intermission menu helpers also move the saved "lastPlayedLevel" forward by one on every call.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Feel free to change methods and logic of this class. This is just a supportive class for making things easier and consistent.
/// </summary>
public class ConsoleScriptBase : UnityEngine.MonoBehaviour
{
	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}

	protected void FullscreenMessage(string message, float time = 3f, char frameColor = 'z', char textColor = 'w')
	{
		SHGUI.current.AddViewToQueue (new APPmessage().SetTimeOut(time));
	}

	protected void IncomingMessage(bool red = false)
	{
		if (!red) {
			FullscreenMessage (LocalizationAccessHelperExtensions.T ("ConsoleScriptBase.01.INCOMING_MESSAGE"));
		} else {
			// Red passes 'r' as both the frame color and the text color, with the same timeout of
			// 3.
			FullscreenMessage (LocalizationAccessHelperExtensions.T ("ConsoleScriptBase.01.INCOMING_MESSAGE"), 3f, 'r', 'r');
		}
	}

    protected void AsciiArtLineByLine(APPscrollconsole console, string artname, float lineDelay, char color, bool centered = false)
    {
        string art = SHGUI.current.GetASCIIartByName(artname);
        // An empty art string still splits into one empty line, so the loop runs once.
        string[] artlines = art.Split('\n');
        // The offset uses integer division on the first line only. For example, a 31-character
        // first line gives 40 - 15 = 25, and every line gets that offset; a first line wider than
        // the screen makes the offset negative.
        int lineOffset = (SHGUI.current.resolutionX / 2) - (artlines[0].Length / 2); // 80/2 - len/2 -> console res 80

        for(int i = 0; i < artlines.Length; ++i)
        {
            if(centered)
                console.AddTextToQueue(artlines[i], lineDelay, color, lineOffset);
            else
                console.AddTextToQueue(artlines[i], lineDelay, color, 0);
        }
    }

	protected void AddPiOSprompt(APPscrollconsole console){
		console.AddEmptyLine (0.1f);
		console.AddTextToQueue ("FarScope(R) piOS v2.1.01p", 0.1f);
		console.AddTextToQueue ("   (C)Copyright FarScope Corp 1974-1985", 0.1f);
		console.AddEmptyLine (0.1f);
	}

	protected void AddHackingEnding(APPscrollconsole console, bool firstLaunch = false){
		APPnextlevel level = new APPnextlevel("INTERtunnelsInLong");
	    level.PunchIn(1f);
		SHGUI.current.AddViewToQueue(level);
	}

	protected void AddNextNevelWithTunnels(bool shortTunnels = false){
		SHGUI.current.AddViewToQueue (new APPnextlevel(shortTunnels ? "INTERtunnelsIn" : "INTERtunnelsInLong"));
	}

	protected SHGUIcommanderview AddSimplerMenuForIntermissions(){
		object saved = SaveManager.Instance.GetValue ("lastPlayedLevel", null);
		// The saved value may be a LevelInfo or an int ID. Anything else, including a missing key,
		// leaves info null, and nothing is written.
		LevelInfo info = saved as LevelInfo ?? (saved is int ? LevelSetup.GetLevelInfoByID ((int)saved) : null);
		if (info != null) {
			// For example, a saved ID of 4 is replaced by whatever GetLevelInfoByID(5) returns,
			// and that result is written back.
			info = LevelSetup.GetLevelInfoByID (info.ID + 1);
			SaveManager.Instance.SetValue ("lastPlayedLevel", info);
		}

		return AddMenuWithExploitSuggestion (LocalizationAccessHelperExtensions.T ("EveryoneGetsSomethingDifferent.01.UPDATING_SUPERHOT_EXE_V0_51"), 0.1f, false, new List<int>{ 1 });
	}

	protected SHGUIcommanderview AddSimplerMenuForIntermissionsWithUpdate(){
		SHGUIcommanderview menu = AddSimplerMenuForIntermissions ();
		menu.ShowExploitUpdatedNotification = true;
		// This indexes the first button, so the menu must have at least one button.
		menu.buttons [0].MarkAsDownloadable (0f, 3f);
		return menu;
	}

	protected SHGUIcommanderview AddMenuWithExploitSuggestion(string hintText = null, float delay = 4f, bool ShowExploitUpdatedNotification = false, List<int> allowedTags = null, List<int> downloadedTags = null, float downloadSpeed = 1f)
    {
		// Each call adds another piOsMenu component to this GameObject, so a script that builds
		// two menus ends up with two components.
		piOsMenu menu = gameObject.AddComponent<piOsMenu> ();
		menu.dontShowExploit = false;
		menu.dontShowPlayLast = true;
		return menu.ForceStart (true, allowedTags, downloadedTags, downloadSpeed);
	}

	protected SHGUIcommanderview AddMenuWithoutExploitSuggestion(string hintText = null, float delay = 4f, bool ShowExploitUpdatedNotification = false, List<int> allowedTags = null, List<int> downloadedTags = null, float downloadSpeed = 1f)
    {
		piOsMenu menu = gameObject.AddComponent<piOsMenu> ();
		menu.dontShowExploit = true;
		menu.dontShowPlayLast = true;
		return menu.ForceStart (true, allowedTags, downloadedTags, downloadSpeed);
	}
}
