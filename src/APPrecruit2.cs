/*
 * Builds a scripted recruitment sequence as a chain of timeline phases that all run one after
 * another. First comes a chat, then a cloud of 20 repeated messages, then another chat, after
 * which the cloud is killed. Next is a voices block with three stacked lines and a friend-invite
 * message built from localized names. Three closing chats end in a full-screen blank rect before
 * the view kills itself. Everything is queued in the constructor, and each phase's delegates run
 * later, so helpers copy fields into locals to fix the values their phases use.
 */
using System.Collections.Generic;
using UnityEngine;

public class APPrecruit2 : SHGUIanimationtimeline
{
    /// <summary>
    /// Filled by the spam-cloud phases as they start and emptied visually by AddSpamCloudKillPhase,
    /// so the kill phase must be queued after the cloud phases.
    /// </summary>
    private List<SHGUIchatpositioner> spamCloud;
    private APPvoices lastVoices;

    /// <summary>
    /// Countdown used by the cloud's sync phase: it is set to 0.6 on start and pushed to
    /// float.MaxValue after one resync.
    /// </summary>
    private float simulataneusSpeakingDelay = 1f;

    /// <summary>
    /// Next row and scroll center for AddChatToVoicesSimplePositioning. Each call moves the row up
    /// by one and the center by 0.5, and StartVoicesSequence resets both to 10.
    /// </summary>
    private int simpleVoicesPosition = 10;
    private float simpleVoicesCenter = 10f;

    public APPrecruit2()
    {
        Init();

        string[] friendNamesCandidates = null;

        AddChatPhase(LocalizationAccessHelperExtensions.T("APPrecruit2.01.ONE_OF_US"), false);

        AddSpamCloudPhase(LocalizationAccessHelperExtensions.T("APPrecruit2.02.ONE_OF_US"));

        AddChatPhase(LocalizationAccessHelperExtensions.T("APPrecruit2.03.ONE_OF_US"), true);
        AddSpamCloudKillPhase();

        StartVoicesSequence();
        ResetVoicesSimplePositioning();
        AddChatToVoicesSimplePositioning(LocalizationAccessHelperExtensions.T("APPrecruit2.04.WE_NEED_MORE"), false);
        AddChatToVoicesSimplePositioning(LocalizationAccessHelperExtensions.T("APPrecruit2.05.GIVE_US_YOUR_FRIENDS"), false);

        AddChatToVoicesSimplePositioning(LocalizationAccessHelperExtensions.T("APPrecruit2.06.GIVE_US_NAMES"), false);
        EndVoicesSequence();

        if(friendNamesCandidates != null)
        { 
            foreach (string friendCandidate in friendNamesCandidates)
            {
                NewPhase().EndAfter(0.2f);
                AddChatPhase(friendCandidate, true);
            }

            AddChatPhase(LocalizationAccessHelperExtensions.T("APPrecruit2.07.CONTACT_THEM_USE_THIS_PHRASE"), false);
        }
        else
        {
            AddChatPhase(LocalizationAccessHelperExtensions.T("APPrecruit2.07.CONTACT_THEM_USE_THIS_PHRASE2"), false);
        }

        NewPhase().EndAfter(1f);

        // With no names supplied, a localized list of placeholder names is used instead.
        if (friendNamesCandidates == null || friendNamesCandidates.Length == 0)
        {
            friendNamesCandidates = LocalizationAccessHelperExtensions.ListT("APPrecruit2.08.FRIEND_NAME_HERE___FRIEND_NAME").ToArray();
        }

        // An empty list adds no multi-chat phase, and the sequence goes straight to the next
        // pause.
        if (friendNamesCandidates.Length != 0)
        {
            string[] lines = new string[friendNamesCandidates.Length];
            for (int i = 0; i < friendNamesCandidates.Length; i++)
            {
                string format = LocalizationAccessHelperExtensions.T("APPrecruit2.09.HI_0__YOU_HAVE_TO_PLAY_THIS_GAME");
                // Each name fills the format's first placeholder, giving one line per name, and
                // all lines are shown in a single multi-chat phase.
                lines[i] = string.Format(format, friendNamesCandidates[i]);
            }
            AddMultiChatPhase(lines, true);
        }

        NewPhase().EndAfter(0.5f);
        AddChatPhase(LocalizationAccessHelperExtensions.T("APPrecruit2.10.KEEP_THE_SECRET"), false);
        NewPhase().EndAfter(0.5f);

        AddChatPhase(LocalizationAccessHelperExtensions.T("APPrecruit2.11.SPREAD_THE_SYSTEM"), false);
        NewPhase().EndAfter(0.5f);

        AddChatPhase(LocalizationAccessHelperExtensions.T("APPrecruit2.12.RECRUIT"), false);

        NewPhase().EndAfter(0.5f);

        // Final phase: covers the whole screen with a blank rect, waits 2 s, then kills this view.
        NewPhase().OnStart(() =>
        {
            AddSubView(new SHGUIrect(0, 0, SHGUI.current.resolutionX, SHGUI.current.resolutionY, '0', ' ', 2));
        }).EndAfter(2f).OnEnd(() =>
        {
            Kill();
        });
    }

    private void AddChatPhase(string chatContent, bool interactive)
    {
        // The closures below capture this variable, not the object. Once OnStart assigns a fresh
        // window, OnUpdate and EndCondition use that new one.
        SHGUIguruchatwindow chat = new SHGUIguruchatwindow (null);
		NewPhase().OnStart(delegate()
		{
            chat = new SHGUIguruchatwindow(null);
            chat.SetContent(chatContent);
			chat.desiredWidth = 25;
            if (interactive)
            {
                chat.interactable = true;
                chat.SetInteractive();
            }
            else
            {
                chat.showInstructions = false;
            }

            chat.y = 10;
            AddSubView(chat);
        }).OnUpdate(delegate()
        {
            // Recomputed every update so the window stays centered on column 32 and row 11 at its
            // current size.
            chat.x = 32 - chat.width / 2;
            chat.y = 11 - chat.height / 2;
        }).EndCondition(() => (chat.finished)).OnEnd(delegate()
        {
            chat.Kill();
        });
    }

    private void AddSpamCloudKillPhase()
    {
        NewPhase().OnStart(delegate()
        {
            // Runs when the phase starts, so it kills every window the cloud phases added by then.
            for (int i = 0; i < spamCloud.Count; i++)
            {
                spamCloud[i].Kill();
            }
        }).EndInstantly();
    }

    private void AddSpamCloudPhase(string chatContent)
    {

        // Each call starts a new list, so a later cloud replaces the reference the kill phase
        // uses.
        spamCloud = new List<SHGUIchatpositioner>();

        int padding = 5;
        int roughPadding = 1;
        for (int i = 0; i < 20; i++)
        {
            int tempiii = i;
            // Seeding Unity's global generator per index makes the cloud layout identical on every
            // run; it also changes the state seen by later Random calls.
            Random.seed = (13274+ tempiii);
            // The integer Range upper bound is exclusive. For a 20-character message, x is 5..38
            // plus 12, giving 17..50, and y is 2..19.
            int ppx = (Random.Range(padding, 64 - chatContent.Length - padding)) + 12;
            int ppy = (Random.Range(1 + roughPadding, 21 - roughPadding));
            // Each window appears 0.01 s after the previous one, so the 20 windows pop in almost
            // together.
            NewPhase().OnStart(delegate
            {
                SHGUIchatpositioner theChat = SHGUI.current.GetCenteredChatWindow("^Fr^W9" + chatContent, ppx, ppy, false, 22);
                spamCloud.Add(theChat);
                AddSubView(theChat);
            }).EndAfter(0.01f);
        }

        NewPhase().OnStart(delegate ()
        {
            for (int i = 0; i < spamCloud.Count; i++)
            {
                // Only the first two windows keep their typing sound, which avoids 20 overlapping
                // sound streams.
                if (i != 0 && i != 1)
                {
                    spamCloud[i].chat.textElement.muteSounds = true;
                }
            }

            simulataneusSpeakingDelay = 0.6f;
        }).OnUpdate(
             delegate ()
             {
                 simulataneusSpeakingDelay -= Time.unscaledDeltaTime;
                 if(simulataneusSpeakingDelay < 0f)
                 {
                     for (int i = 0; i < spamCloud.Count; i++)
                     {
                         // After 0.6 s every window's character delay is reset, so all of them
                         // continue typing in step.
                         spamCloud[i].chat.textElement.ResetCurrentCharDelay();
                     }

                     // MaxValue keeps the countdown from going negative again, so the resync
                     // happens once per phase.
                     simulataneusSpeakingDelay = float.MaxValue;
                 }
             }).EndAfter(3.6f);
    }

    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        if(fadingOut)
        {
            return;
        }
        base.ReactToInputKeyboard(key);

    }

    public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
    {
        if (fadingOut)
        {
            return;
        }
        base.ReactToInputMouse(x, y, clicked, scroll);
    }

    public void StartVoicesSequence()
    {
        // Later helpers read lastVoices at queue time, so they target the voices view created
        // here.
        lastVoices = new APPvoices();
        APPvoices voices = lastVoices;

        simpleVoicesPosition = 10;
        simpleVoicesCenter = 10f;

        NewPhase().OnStart(delegate ()
        {
            AddSubView(voices);
        }).EndInstantly();
    }

    public void AddScrollInstructionToVoices(float scrollPosition, bool instant = false)
    {
        APPvoices voices = lastVoices;
        NewPhase().OnStart(delegate ()
        {
            // Runs at phase start and ends at once, so the scroll begins without holding up the
            // timeline.
            voices.ScrollToPosition(scrollPosition, instant);
        }).EndInstantly();
    }

    public void AddChatToVoices(string chatContent, bool interactive, int position = -1, float delay = -1f)
    {
        APPvoices voices = lastVoices;

        SHGUIanimationphase phase = NewPhase().OnStart(delegate ()
        {
            voices.DisplayContentAtPosition(chatContent, interactive, position, 64);
        });
        // A positive delay ends the phase on a timer; otherwise the phase waits until the voices
        // view reports finished.
        if(delay > 0f)
        { 
            phase.EndAfter(delay);
        }
        else
        {
            phase.EndCondition(() => (voices.IsFinished()));
        }
    }

    public void ResetVoicesSimplePositioning()
    {
        APPvoices voices = lastVoices;
        // Copied now, because simpleVoicesCenter changes as more chats are queued before this
        // phase runs.
        float simpleCenter = simpleVoicesCenter;

        NewPhase().OnStart(delegate ()
        {
            voices.ScrollToPosition(simpleCenter, true);
        });
    }

    // Ret pos - indicator which position the chat is placed.
    public int AddChatToVoicesSimplePositioning(string chatContent, bool interactive, float delay = -1f)
    {
        APPvoices voices = lastVoices;

        float simpleCenter = simpleVoicesCenter;
        // Locals fix this chat's slot. For example, three calls after a reset use row 10 at center
        // 10, row 9 at center 9.5 and row 8 at center 9.
        int simplePosition = simpleVoicesPosition;

        SHGUIanimationphase phase = NewPhase().OnStart(delegate ()
        {
            voices.ScrollToPosition(simpleCenter, false);
            voices.DisplayContentAtPosition(chatContent, interactive, simplePosition, 64);
        });

        simpleVoicesPosition--;
        simpleVoicesCenter -= 0.5f;

        if (delay > 0f)
        {
            phase.EndAfter(delay);
        }
        else
        {
            phase.EndCondition(() => (voices.IsFinished()));
        }

        // Returns the row used, which a caller can pass to WaitForVoicesPositionToEnd.
        return simplePosition;
    }

    public void WaitForVoicesToEnd()
    {
        APPvoices voices = lastVoices;

        NewPhase().EndCondition(() => (voices.IsFinished()));
    }

    public void WaitForVoicesPositionToEnd(int position)
    {
        APPvoices voices = lastVoices;

        NewPhase().EndCondition(() => (voices.IsPositionFinished(position)));
    }

    public void EndVoicesSequence()
    {
        APPvoices voices = lastVoices;

        NewPhase().OnStart(delegate ()
        {
            // Removes the voices view when this phase starts, after all earlier voice phases have
            // ended.
            voices.Kill();
        }).EndInstantly();
    }
}
