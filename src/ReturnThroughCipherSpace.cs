/*
 * Plays a scripted return to the system. A boot screen and a looping terminal ambience start, an
 * incoming-message view shows the opening line, and a framed chat replays that line. The chat then
 * alternates the player's lines with chat-override lines and the other side's replies. It ends in
 * a timed burst of red text punches with sounds, a terminal-in and kill command, and a fade of the
 * ambience. Audio is started in Start and stopped by the chat's last action, so both must stay in
 * step.
 */
using UnityEngine;

public class ReturnThroughCipherSpace : ConsoleScriptBase
{
	void Start()
	{ 
		SHGUI.current.AddViewToQueue(new APPbootscreen(true));
		// Starts the looped ambience that the final action of the chat fades out and destroys.
		AudioManager.Instance.PlayLoopedClip(AudioManager.AudioClips["Sounds/Source/R_terminal_loop"], 0.55f, AudioManager.Instance.mixerInterfaceAmbience);
		AudioManager.Instance.FindObjectAndFade("audio: R_Terminal_LoadingC", 0.2f, 0f, true, true);

		// The same localized text feeds both the new-message view and the chat's first line, so
		// the chat opens by repeating it instantly.
		string text = LocalizationAccessHelperExtensions.T("ReturnThroughCipherSpace.01.SOMEHOW_FOR_SOME_REASON_I_WANT", new string[0]);
		var a = new APPnewmessage(text);
		SHGUI.current.AddViewToQueue(a);

		AudioManager.Instance.PlayTerminalClip(AudioManager.AudioClips["Sounds/Source/R_Terminal_IncomingMessage"], 0.2f, AudioManager.Instance.mixerInterfaceSFX, 128, true, false, 1f);

		var chat = new APPscrollconsole();
		chat.ShowChatFrames();
		chat.AddCustomSkipMessage("ERROR");
		chat.leaveChatOverrideString = "";
		SHGUI.current.AddViewToQueue(chat);

		chat.AddMyMessageShowInstant("", text);
		chat.AddWait(0.1f);
		// Override lines alternate with the player's normal lines, each followed by an ordinary
		// reply from the other side.
		chat.AddMyMessageChatOverride("", LocalizationAccessHelperExtensions.T("ReturnThroughCipherSpace.02.SUPER_HOT_SUPER_HOT_SUPER_HOT", new string[0]));
		chat.AddWait(0.1f);
		chat.AddOtherMessage("", LocalizationAccessHelperExtensions.T("ReturnThroughCipherSpace.03.YOU_STILL_PLAYING_THAT_GAME", new string[0]));
		chat.AddMyMessage("", LocalizationAccessHelperExtensions.T("ReturnThroughCipherSpace.04.THERE_IS_NO_TURNING_BACK_NOW_FOR", new string[0]));
		chat.AddMyMessageChatOverride("", LocalizationAccessHelperExtensions.T("ReturnThroughCipherSpace.05.SUPER_HOT_SUPER_HOT_SUPER_HOT", new string[0]));
		chat.AddOtherMessage("", LocalizationAccessHelperExtensions.T("ReturnThroughCipherSpace.06.NOW_YOU_RE_CREEPING_ME_OUT_YOU", new string[0]));
		chat.AddMyMessage("", LocalizationAccessHelperExtensions.T("ReturnThroughCipherSpace.07.YOU_CAN_T_EVEN_HEAR_ME_I_M_WRITING", new string[0]));
		chat.AddMyMessageChatOverride("", LocalizationAccessHelperExtensions.T("ReturnThroughCipherSpace.08.SUPER_HOT_SUPER_HOT_SUPER_HOT", new string[0]));
		chat.AddOtherMessage("", LocalizationAccessHelperExtensions.T("ReturnThroughCipherSpace.09.SUIT_YOURSELF_I_M_SIGNING_OUT", new string[0]));
		chat.AddMyMessage("", LocalizationAccessHelperExtensions.T("ReturnThroughCipherSpace.10.I_WANT_MORE", new string[0]));
		chat.AddMyMessageChatOverride("", LocalizationAccessHelperExtensions.T("ReturnThroughCipherSpace.11.SUPER_HOT_SUPER_HOT", new string[0]));
		chat.AddOtherMessage("", LocalizationAccessHelperExtensions.T("ReturnThroughCipherSpace.12.USER_LEFT_CHAT", new string[0]));
		chat.AddMyMessage("", LocalizationAccessHelperExtensions.T("ReturnThroughCipherSpace.13.I_JUST_WISH_TO_GO_BACK_INTO_THE", new string[0]));
		chat.AddControlCommand("inter:RedTextPunch");

		// The waits from here add up to 2.6: 1, then 0.5, then 5 × 0.2 in the loop, then 0.1
		// before the final sound and kill.
		chat.AddWait(1f);
		chat.AddAction(() => SHGUI.current.PlaySound(SHGUIsound.redtick));
		chat.AddControlCommand("onlylast");
		chat.AddControlCommand("inter:RedTextPunch");
		chat.AddWait(0.5f);
		chat.AddAction(() => AudioManager.Instance.PlayClip(AudioManager.AudioClips["WishToGoBackPunchFirst"], null, 0.1f, AudioManager.Instance.mixerInterfaceSFX, 128, true, false, false));
		// Each pass queues a wait, a punch and a punch sound; the lambda captures no loop
		// variable, so all five passes behave alike.
		for (int i = 0; i < 5; i++)
		{
			chat.AddWait(0.2f);
			chat.AddControlCommand("inter:RedTextPunch");
			chat.AddAction(() =>
			{
				AudioManager.Instance.PlayClip(AudioManager.AudioClips["WishToGoBackPunch"], null, 0.3f, AudioManager.Instance.mixerInterfaceSFX, 128, true, false, false);
			});
		}
		chat.AddControlCommand("inter:TerminalIn");
		chat.AddWait(0.1f);
		chat.AddAction(() => AudioManager.Instance.PlayClip(AudioManager.AudioClips["WishToGoBackPunchFinal"], null, 1f, AudioManager.Instance.mixerInterfaceSFX, 128, true, false, false));
		chat.AddControlCommand("kill");
		chat.AddAction(delegate
		{
			// The ambience object is found by its name, so this string must match the name of the
			// object carrying the loop started at the top.
			AudioManager.Instance.FadeoutAndDestroy(GameObject.Find("audio: R_terminal_loop"), 3.5f);
		});
	}

	/// <summary>
	/// Builds a left-aligned, interactive chat window 35 wide at x 3, y 16, with an empty label and
	/// an instant punch-in, and returns it without queuing it.
	/// </summary>
	SHGUIguruchatwindow GetMessageSzyteNaMiare(string message)
	{
		var z = new SHGUIguruchatwindow(null);
		z.SetAlign(SHAlign.Left);
		z.SetInteractive();
		z.SetWidth(35);
		z.SetContent(message);
		z.SetLabel("");
		z.x = 3;
		z.y = 16;
		z.ShowInstantPunchIn();
		return z;
	}

	void Update()
	{

	}
}
