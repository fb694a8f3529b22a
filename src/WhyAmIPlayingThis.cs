/// <summary>
/// Intermission whose views are queued in this order: the simpler intermission menu carrying an
/// SHGUIqueuepop(0f), an APPmessage with SetQueueSkips(1), a chat-framed console, the update
/// variant of the menu with localized transfer info, a console handed to AddHackingEnding, and an
/// APPnextlevel view. Progress is not saved in Start but in the message's OnDismiss callback, which
/// stores the current level under lastPlayedLevel and passes it to SaveIfHighest, so saving waits
/// until the message is dismissed. The chat text comes from T with numbered keys, the other side
/// sometimes sending two lines in a row, and the exchange closes with the player quitting through
/// AddMyQuit.
/// </summary>
public class WhyAmIPlayingThis : ConsoleScriptBase
{
	private void Start()
	{
		this.AddSimplerMenuForIntermissions().AddSubView(new SHGUIqueuepop(0f));
		APPmessage feedback = new APPmessage();
		
		feedback.SetQueueSkips(1);
		feedback.OnDismiss = delegate () 
		{
			SaveManager.Instance.SetValue("lastPlayedLevel", LevelSetup.CurrentLevelInfo);
			LevelSetup.SaveIfHighest(LevelSetup.CurrentLevelInfo);
		};

		SHGUI.current.AddViewToQueue(feedback);
		APPscrollconsole appscrollconsole = new APPscrollconsole();

		appscrollconsole.ShowChatFrames();
		SHGUI.current.AddViewToQueue(appscrollconsole);
		appscrollconsole.AddOtherMessage("", LocalizationAccessHelperExtensions.T("WhyAmIPlayingThis.01.LOOK_WHO_S_BACK_I_VE_BEEN_TRYING"));
		appscrollconsole.AddOtherMessage("", LocalizationAccessHelperExtensions.T("WhyAmIPlayingThis.02.YOU_BEEN_PLAYING_THIS_WHOLE_TIME"));
		appscrollconsole.AddMyMessage("", LocalizationAccessHelperExtensions.T("WhyAmIPlayingThis.03.YEAH_DIDN_T_FEEL_LIKE_IT_WAS_THAT"));
		appscrollconsole.AddOtherMessage("", LocalizationAccessHelperExtensions.T("WhyAmIPlayingThis.04.I_FELT_THE_SAME_WAY_WHEN_I_FIRST"));
		appscrollconsole.AddMyMessage("", LocalizationAccessHelperExtensions.T("WhyAmIPlayingThis.05.KIND_OF_RANDOM_THO_NO_NO_PLOT"));
		appscrollconsole.AddOtherMessage("", LocalizationAccessHelperExtensions.T("WhyAmIPlayingThis.06.OH_THAT_S_RIGHT"));
		appscrollconsole.AddOtherMessage("", LocalizationAccessHelperExtensions.T("WhyAmIPlayingThis.07.IT_SEEMS_THAT_WAY_AT_FIRST"));
		appscrollconsole.AddMyMessage("", LocalizationAccessHelperExtensions.T("WhyAmIPlayingThis.08.SOMETHING_HAPPENS_EVENTUALLY"));
		appscrollconsole.AddOtherMessage("", LocalizationAccessHelperExtensions.T("WhyAmIPlayingThis.09.I_DON_T_WANT_TO_SPOIL_ANYTHING"));
		appscrollconsole.AddOtherMessage("", LocalizationAccessHelperExtensions.T("WhyAmIPlayingThis.10.THEY_PUSHED_AN_UPDATE_THAT_PASSWORD"));
		appscrollconsole.AddMyMessage("", LocalizationAccessHelperExtensions.T("WhyAmIPlayingThis.11.THAT_SUCKS"));
		appscrollconsole.AddOtherMessage("", LocalizationAccessHelperExtensions.T("WhyAmIPlayingThis.12.BIG_TIME_IF_YOU_FIGURE_OUT_THE"));
		appscrollconsole.AddMyQuit();
		this.AddSimplerMenuForIntermissionsWithUpdate().AddTransferInfo(LocalizationAccessHelperExtensions.T("WhyAmIPlayingThis.13.NEW_FILES_PSWRD_PROTECTED"));
		APPscrollconsole appscrollconsole2 = new APPscrollconsole();
		SHGUI.current.AddViewToQueue(appscrollconsole2);
		this.AddHackingEnding(appscrollconsole2, false);
		SHGUI.current.AddViewToQueue(new APPnextlevel(""));
	}

	private void Update()
	{
	}
}
