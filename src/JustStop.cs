/*
 * Runs a red warning intermission. It queues a simpler menu, a restricted red message whose
 * dismissal records progress, and a framed chat of localized lines. It then adds a second menu, a
 * fresh console for the hacking ending, and the next-level view. The order of queuing is the order
 * the player sees them.
 */
using UnityEngine;

public class JustStop : ConsoleScriptBase
{ 	
	void Start()
	{ 
		// Only this first menu gets an SHGUIqueuepop subview; the second call near the end does
		// not.
		var menu = AddSimplerMenuForIntermissions(); menu.AddSubView(new SHGUIqueuepop());

		var a = new APPmessage().SetQueueSkips(1);
		// Progress is saved when the message is dismissed, not when Start runs. The current level
		// becomes the last played level, and it is stored as the highest only if it beats the
		// saved one.
		a.OnDismiss = delegate
		{
			SaveManager.Instance.SetValue("lastPlayedLevel", LevelSetup.CurrentLevelInfo);
			LevelSetup.SaveIfHighest(LevelSetup.CurrentLevelInfo);
		};

		// The three restrict instructions are added in this order before the message turns red and
		// is queued.
		a.AddRestrictInstruction("WE-SHOULD-TALK");
		a.AddRestrictInstruction("UNACCEPTABLE");
		a.AddRestrictInstruction("REPLY");
		a.SetRed();
		SHGUI.current.AddViewToQueue(a);

		var chat = new APPscrollconsole();
		chat.ShowChatFrames();
		SHGUI.current.AddViewToQueue(chat);
		// Each localized line is fetched with an empty argument array, so no values are
		// substituted into it.
		chat.AddOtherMessage("", LocalizationAccessHelperExtensions.T("JustStop.01.YOU_DO_REALIZE_NOW_THAT_IT_S_NOT", new string[0]));
		chat.AddMyMessage("", LocalizationAccessHelperExtensions.T("JustStop.02.I_GET_THE_MESSAGE", new string[0]));
		chat.AddWait(1f);
		chat.AddOtherMessage("", "^Fr^Cr^W4");
		chat.AddMyMessage("", LocalizationAccessHelperExtensions.T("JustStop.04.I_DIDN_T_KNOW", new string[0]));
		chat.AddWait(0.75f);
		chat.AddMyMessage("", LocalizationAccessHelperExtensions.T("JustStop.05.I_M_SORRY", new string[0]));
		chat.AddWait(0.75f);
		chat.AddOtherMessage("", LocalizationAccessHelperExtensions.T("JustStop.06.WE_KNOW_YOU_ARE_NOT_DON_T_LET", new string[0]));
		chat.AddMyMessage("", LocalizationAccessHelperExtensions.T("JustStop.07.I_WON_T", new string[0]));
		chat.AddOtherMessage("", LocalizationAccessHelperExtensions.T("JustStop.08.SAY_THE_EXACT_WORDS", new string[0]));
		chat.AddMyMessage("", LocalizationAccessHelperExtensions.T("JustStop.09.I_WON_T_LAUNCH_GALLARIX_EXE_AGAIN", new string[0]));
		chat.AddOtherMessage("", LocalizationAccessHelperExtensions.T("JustStop.10.GOOD", new string[0]));
		// The custom skip messages are registered after the player's quit line, on the same chat
		// object.
		chat.AddMyQuit();
		chat.AddCustomSkipMessage(LocalizationAccessHelperExtensions.T("JustStop.05.HEAR_ME", new string[0]));
		chat.AddCustomSkipMessage(LocalizationAccessHelperExtensions.T("JustStop.06.IT_S_FOR_YOUR_OWN_GOOD", new string[0]));
		chat.AddCustomSkipMessage(LocalizationAccessHelperExtensions.T("JustStop.07.DON_T_PANIC", new string[0]));

		AddSimplerMenuForIntermissions();

		var c = new APPscrollconsole();
		SHGUI.current.AddViewToQueue(c);

		AddHackingEnding(c, false);

		SHGUI.current.AddViewToQueue(new APPnextlevel(""));
	}
}
