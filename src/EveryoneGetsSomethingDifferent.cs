/// <summary>
/// Intermission script that queues in order a menu with a queue-pop sub-view, a message, a
/// localized chat, a menu marked as updated with a transfer note, an empty console, the long
/// tunnels next-level view and an empty-named next-level view. Both menu helpers run during Start,
/// so the saved "lastPlayedLevel" advances twice before anything is shown.
/// </summary>
public class EveryoneGetsSomethingDifferent : ConsoleScriptBase
{
    // Use this for initialization
    void Start () {
		AddSimplerMenuForIntermissions ().AddSubView (new SHGUIqueuepop(0));

        APPmessage message1 = (APPmessage)new APPmessage().SetQueueSkips(1);
        // This runs on dismissal, after Start, so it replaces the twice-advanced saved level with
        // the current level and passes that to SaveIfHighest.
        message1.OnDismiss = () => {
            SaveManager.Instance.SetValue("lastPlayedLevel", LevelSetup.CurrentLevelInfo);
            LevelSetup.SaveIfHighest (LevelSetup.CurrentLevelInfo);
        };
        SHGUI.current.AddViewToQueue(message1);

        APPscrollconsole blahblahblah = new APPscrollconsole();
        blahblahblah.ShowChatFrames();
        SHGUI.current.AddViewToQueue(blahblahblah);
        blahblahblah.AddOtherMessage("", LocalizationAccessHelperExtensions.T("EveryoneGetsSomethingDifferent.01.WHAT_DID_YOU_THINK"));
        blahblahblah.AddMyMessage("", LocalizationAccessHelperExtensions.T("EveryoneGetsSomethingDifferent.02.THE_IDEA_WAS_COOL_BUT_I_M_NOT"));
        blahblahblah.AddOtherMessage("", LocalizationAccessHelperExtensions.T("EveryoneGetsSomethingDifferent.03.LOL_AWESOME"));
        blahblahblah.AddOtherMessage("", LocalizationAccessHelperExtensions.T("EveryoneGetsSomethingDifferent.04.EVERYONE_GETS_SOMETHING_DIFFERENT"));
        blahblahblah.AddOtherMessage("", LocalizationAccessHelperExtensions.T("EveryoneGetsSomethingDifferent.05.IT_S_CRAZY"));
        blahblahblah.AddMyMessage("", LocalizationAccessHelperExtensions.T("EveryoneGetsSomethingDifferent.06.I_GUESS"));
        blahblahblah.AddOtherMessage("", LocalizationAccessHelperExtensions.T("EveryoneGetsSomethingDifferent.07."));
        blahblahblah.AddMyMessage("", LocalizationAccessHelperExtensions.T("EveryoneGetsSomethingDifferent.08.IT_GLITCHED_AT_THE_END_SAID_UNAUTHORIZED"));
        blahblahblah.AddOtherMessage("", LocalizationAccessHelperExtensions.T("EveryoneGetsSomethingDifferent.09.HA_YUP_THEY_JUST_UPDATED_THE_CRACK"));
        blahblahblah.AddOtherQuit();

		AddSimplerMenuForIntermissionsWithUpdate ().AddTransferInfo (LocalizationAccessHelperExtensions.T("EveryoneGetsSomethingDifferent.10.GRAB_THE_UPDATE_SHOULD_SOLVE_ALL"));

        APPscrollconsole blahblahblah2 = new APPscrollconsole();
        SHGUI.current.AddViewToQueue(blahblahblah2);
		// AddHackingEnding queues a long-tunnels next-level view, and the empty-named one below
		// follows it.
		AddHackingEnding (blahblahblah2);

        SHGUI.current.AddViewToQueue(new APPnextlevel(""));
    }

    // Update is called once per frame
    void Update () {
		
	}
}
