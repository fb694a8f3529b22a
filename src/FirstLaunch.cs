/*
 * First-run script that queues the boot screen, a menu with no allowed tags and a queue-pop
 * sub-view, a message, and a skippable localized chat. It then builds a second menu whose tags are
 * tag 1 plus the saved tags. Update counts frames down from 5 and queues the long tunnels
 * next-level view on the fifth frame, after everything queued in Start.
 */
using System.Collections.Generic;

public class FirstLaunch : ConsoleScriptBase
{
    int counter = 5;
	private SHGUIcommanderview createdViewWithPopup;
	private APPingamepopup launchNotification;

	void Start () {
		SHGUI.current.AddViewToQueue(new APPbootscreen(false));

		// An empty, non-null tag list is passed here, unlike the null default.
		AddMenuWithExploitSuggestion(LocalizationAccessHelperExtensions.T ("EveryoneGetsSomethingDifferent.01.UPDATING_SUPERHOT_EXE_V0_51"), 0.1f, false, new List<int> ()).AddSubView (new SHGUIqueuepop(0));

		APPmessage message1 = new APPmessage ();
		message1.SetQueueSkips (1);
		SHGUI.current.AddViewToQueue (message1);

		APPscrollconsole blahblahblah = new APPscrollconsole();
		blahblahblah.ShowChatFrames();
		blahblahblah.skippable = true;
        SHGUI.current.AddViewToQueue(blahblahblah);
		blahblahblah.AddOtherMessage ("", LocalizationAccessHelperExtensions.T ("FirstLaunch.01.YOU_PLAYING_SUPERHOT_YET_I_VE"));
		blahblahblah.AddMyMessage ("", LocalizationAccessHelperExtensions.T ("FirstLaunch.02.NO_IDEA_WHAT_YOU_RE_TALKING_ABOUT"));
		blahblahblah.AddOtherMessage ("", LocalizationAccessHelperExtensions.T ("FirstLaunch.03.SUPERHOT_EXE"));
		blahblahblah.AddOtherMessage ("", LocalizationAccessHelperExtensions.T ("FirstLaunch.04.IT_S_A_CRACK"));
		blahblahblah.AddOtherMessage ("", LocalizationAccessHelperExtensions.T ("FirstLaunch.05.LETS_YOU_LOG_INTO_THIS_COMPANY"));
		blahblahblah.AddMyMessage ("", LocalizationAccessHelperExtensions.T ("FirstLaunch.06.SICK_HOW"));
		blahblahblah.AddOtherMessage ("", LocalizationAccessHelperExtensions.T ("FirstLaunch.07.TOO_HARD_TO_DESCRIBE_JUST_PLAY"));
		blahblahblah.AddOtherMessage ("", LocalizationAccessHelperExtensions.T ("FirstLaunch.08.I_LL_SEND_YOU_THE_FILES"));
		blahblahblah.AddOtherMessage ("", LocalizationAccessHelperExtensions.T ("FirstLaunch.09.RUN_SUPERHOT_EXE_AND_IT_SHOULD"));
		blahblahblah.AddOtherQuit ();

        List<int> allowedTags = new List<int> { 1 };
        List<int> downloadedTags = new List<int> { 1 };

        // Saved tags are appended to both lists after tag 1 with no duplicate check. For example,
        // saved {1, 1337} gives {1, 1, 1337}, and a null list leaves both at {1}.
        List<int> savedtags = SaveManager.Instance.GetTags();
        if (savedtags != null)
        {
            for (int i = 0; i < savedtags.Count; ++i)
            {
                allowedTags.Add(savedtags[i]);
                downloadedTags.Add(savedtags[i]);
            }
        }

        AddMenuWithExploitSuggestion (LocalizationAccessHelperExtensions.T ("EveryoneGetsSomethingDifferent.01.UPDATING_SUPERHOT_EXE_V0_51"), 0.1f, false, allowedTags, downloadedTags).AddTransferInfo (LocalizationAccessHelperExtensions.T ("FirstLaunch.10.M_SENDING_YOU_THE_FILES_CHECK"));
    }

    void Update()
    {
		counter--;
		// The counter hits 0 on the fifth Update and goes negative afterwards, so this branch runs
		// once.
		if(counter==0){
			new APPscrollconsole ();
			SHGUI.current.AddViewToQueue(new APPnextlevel("INTERtunnelsInLong"));
		}

    }
}
