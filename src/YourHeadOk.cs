/*
 * Terminal scene the player cannot simply leave. Start plays TerminalBreathing, sets the
 * displayBetaEnding save flag, scripts a localized chat with pauses, saves progress through an
 * action placed after the player's quit, registers three custom skip messages, queues an
 * APPrestrict view and a menu, and confines the cursor. Update later queues a one-second temporary
 * view, an unskippable popup flood and an APPinstantquit view.
 */
using Assets.Scripts;
using UnityEngine;
using Utilities.CameraEffects;

public class YourHeadOk : ConsoleScriptBase
{
	private void Start()
	{
		CameraEffectsManager.Instance["TerminalBreathing"].Play();
		SaveManager.Instance.SetValue("displayBetaEnding", true);
		APPscrollconsole appscrollconsole = new APPscrollconsole();
		appscrollconsole.ShowChatFrames();
		SHGUI.current.AddViewToQueue(appscrollconsole);
		appscrollconsole.AddOtherMessage("", LocalizationAccessHelperExtensions.T("YourHeadOk.01.HOW_IS_YOUR_HEAD"));
		appscrollconsole.AddMyMessage("", LocalizationAccessHelperExtensions.T("YourHeadOk.02.IT_HURTS"));
		appscrollconsole.AddOtherMessage("", LocalizationAccessHelperExtensions.T("YourHeadOk.03.IT_SHOULD_YOU_ARE_PLAYING_WITH"));
		appscrollconsole.AddMyMessage("", LocalizationAccessHelperExtensions.T("YourHeadOk.04.I_JUST_CAN_T_CONTROL_MYSELF"));
		appscrollconsole.AddWait(2f);
		appscrollconsole.AddMyMessage("", LocalizationAccessHelperExtensions.T("YourHeadOk.05.I_M_NOT_EVEN_TYPING_THESE_WORDS"));
		appscrollconsole.AddWait(2f);
		appscrollconsole.AddMyMessage("", LocalizationAccessHelperExtensions.T("YourHeadOk.06.I_DON_T_KNOW_WHAT_TO_DO"));
		appscrollconsole.AddWait(3f);
		appscrollconsole.AddOtherMessage("", LocalizationAccessHelperExtensions.T("YourHeadOk.07.WE_WILL_TELL_YOU_WHAT_TO_DO_LEAVE"));
		appscrollconsole.AddWait(2f);
		appscrollconsole.AddMyQuit();
		// Added after AddMyQuit, so the level is stored under lastPlayedLevel and offered to
		// SaveIfHighest at that point in the console's script rather than when Start runs.
		appscrollconsole.AddAction(delegate()
        {
			SaveManager.Instance.SetValue("lastPlayedLevel", LevelSetup.CurrentLevelInfo);
			LevelSetup.SaveIfHighest(LevelSetup.CurrentLevelInfo);
		});
		appscrollconsole.AddCustomSkipMessage(LocalizationAccessHelperExtensions.T("YourHeadOk.08.LET_S_TALK"));
		appscrollconsole.AddCustomSkipMessage(LocalizationAccessHelperExtensions.T("YourHeadOk.09.NO_ESCAPING"));
		appscrollconsole.AddCustomSkipMessage(LocalizationAccessHelperExtensions.T("YourHeadOk.10.STAY_HERE"));
		SHGUI.current.AddViewToQueue(new APPrestrict());
		this.AddMenuWithExploitSuggestion("", 0.2f, false, null, null, 1f);
		// Confined keeps the cursor inside the game window without locking it to the centre.
		Cursor.lockState = CursorLockMode.Confined;
	}

	private void Update()
	{
		// once starts at 5, so it reaches 0 on the fifth Update call (4, 3, 2, 1, 0); after that
		// it keeps falling below zero and the branch does not run again unless the int wraps
		// around.
		once--;
		if (once == 0)
		{
			SHGUI.current.AddViewToQueue(new SHGUItempview(1f));
			APPpopupflood _appInCreation = new APPpopupflood(0, LocalizationAccessHelperExtensions.T("YourHeadOk.11.REMEMBER_WE_ARE_WATCHING"));
			_appInCreation.skippable = false;
			SHGUI.current.AddViewToQueue(_appInCreation);
			SHGUI.current.AddViewToQueue(new APPinstantquit());
		}
	}

	private int once = 5;
}
