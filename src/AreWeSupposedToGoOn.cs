/// <summary>
/// Builds an intermission by queueing views in order on SHGUI.current: a menu with a queue-pop
/// sub-view, a message, a localized chat between the player and a friend, a second menu flagged as
/// updated with a transfer note, a long tunnels next-level view and an empty-named next-level view.
/// Start calls two menu builders, and each one advances the saved "lastPlayedLevel" by one. By the
/// end of Start it is two levels past its old value. Dismissing the message later overwrites that
/// value with the current level and passes it to SaveIfHighest.
/// </summary>
public class AreWeSupposedToGoOn : ConsoleScriptBase {

    // Use this for initialization
    void Start () {
		SHGUIcommanderview menu = AddSimplerMenuForIntermissions ();
		menu.AddSubView (new SHGUIqueuepop (0f));

        APPmessage message1 = (APPmessage)new APPmessage().SetQueueSkips(1);
        // The closure captures the first menu, so that menu's update notification is switched on
        // only when the message is dismissed, not at Start.
        message1.OnDismiss = () => {
			menu.ShowExploitUpdatedNotification = true;

            SaveManager.Instance.SetValue("lastPlayedLevel", LevelSetup.CurrentLevelInfo);
            LevelSetup.SaveIfHighest (LevelSetup.CurrentLevelInfo);
        };
        SHGUI.current.AddViewToQueue(message1);

        APPscrollconsole blahblahblah = new APPscrollconsole();
        blahblahblah.ShowChatFrames();
        SHGUI.current.AddViewToQueue(blahblahblah);
        blahblahblah.AddOtherMessage("", LocalizationAccessHelperExtensions.T("AreWeSupposedToGoOn.02.I_WANT_TO_PLAY_ANY_LUCK_WITH_THE"));
        blahblahblah.AddMyMessage("", LocalizationAccessHelperExtensions.T("AreWeSupposedToGoOn.03.SOMETHING_WEIRD_HAPPENED_I_THINK"));
        blahblahblah.AddMyMessageChatOverride("", LocalizationAccessHelperExtensions.T("AreWeSupposedToGoOn.04.YOU_DON_T_WANT_THE_PASSWORD_THE"));
        blahblahblah.AddOtherMessage("", LocalizationAccessHelperExtensions.T("AreWeSupposedToGoOn.05.IT_S_BEEN_BROKEN_FROM_THE_BEGINNING"));
        blahblahblah.AddMyMessage("", LocalizationAccessHelperExtensions.T("AreWeSupposedToGoOn.06.THAT_S_NOT_WHAT_I_WROTE"));
        blahblahblah.AddMyMessageChatOverride("", LocalizationAccessHelperExtensions.T("AreWeSupposedToGoOn.07.SOUNDS_LIKE_YOU_RE_PLAYING_TOO"));
        blahblahblah.AddOtherMessage("", LocalizationAccessHelperExtensions.T("AreWeSupposedToGoOn.08.DUDE_FOR_REAL"));
        blahblahblah.AddMyMessage("", LocalizationAccessHelperExtensions.T("AreWeSupposedToGoOn.09.SLIDSHFHALIHFLIAWEHFLIHGFLISAHDIGUHAWLFHLAIUH"));
        blahblahblah.AddMyMessageChatOverride("", LocalizationAccessHelperExtensions.T("AreWeSupposedToGoOn.10.I_DON_T_THINK_ANY_OF_US_SHOULD"));
        blahblahblah.AddOtherMessage("", LocalizationAccessHelperExtensions.T("AreWeSupposedToGoOn.11.YOU_RE_ONE_TO_TALK_WHATEVER_I"));
        blahblahblah.AddMyQuit();

		SHGUIcommanderview menu2 = AddSimplerMenuForIntermissionsWithUpdate ();

		menu2.AddTransferInfo (LocalizationAccessHelperExtensions.T ("AreWeSupposedToGoOn.12.NO_MESSAGE"));

		AddNextNevelWithTunnels ();
		SHGUI.current.AddViewToQueue (new APPnextlevel (""));
    }
}
