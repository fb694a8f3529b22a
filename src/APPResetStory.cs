/*
 * Shows a centered "resetting story" box with a loading indicator, then performs a story reset on
 * a timer and hands control to a fresh first-launch flow. Nothing counts down until the view has
 * faded in. At 2.5 seconds it swaps the text, stops the indicator and calls ResetStory. One second
 * later it clears the view queue, queues a two-second temp view, adds FirstLaunch, pushes APPkill,
 * kills itself and saves the post-reset values. Esc pops the view unless it is already fading out.
 */
using UnityEngine;

public class APPResetStory : SHGUIview
{
    private SHGUItext infoText;
    private SHGUILoadingIndicator indicator;
    private bool completed;
    /// <summary>
    /// Total countdown in unscaled seconds: the reset fires when it drops below 1 (after 2.5 s) and
    /// the handoff fires below 0 (1 s later).
    /// </summary>
    private float timer = 3.5f;

    public APPResetStory()
    {
        // Keeps the views underneath drawn, so the box appears as an overlay rather than a full
        // screen.
        dontDrawViewsBelow = false;

        int width = 32;
        int offset = 1;

        SHGUIview container = AddSubView(new SHGUIview());
        // Centers the 32-wide box horizontally, for example 160 columns gives x = 80 - 16 = 64.
        container.x = SHGUI.current.resolutionX / 2 - width / 2;
        container.y = SHGUI.current.resolutionY / 2 - 4;
        container.AddSubView(new SHGUIrect(0, 0, width, 4, '0', ' ', 2));
        container.AddSubView(new SHGUIframe(0, 0, width, 4, 'w', null));
        infoText = new SHGUItext(LocalizationAccessHelperExtensions.T("APPResetStory.01.RESETTING_STORY_IN_PROGRESS"), 1 + offset, 2, 'w', false);
        container.AddSubView(infoText);
        indicator = new SHGUILoadingIndicator(29 + offset, 2, 0.05f, 'w');
        container.AddSubView(indicator);
        container.AddSubView(new SHGUItext(LocalizationManager.Instance.GetLocalized("CANCEL_INPUT"), width - 3, 4, 'w', false).GoFromRight());
    }

    public override void Update()
    {
        base.Update();

        // The countdown waits until the fade-in is almost complete, so the whole 3.5 s is visible
        // to the player.
        if (this.fade < 0.99f)
        {
            return;
        }

        timer -= Time.unscaledDeltaTime;

        if (timer < 1f && !completed)
        {
            // Set first so ResetStory runs exactly once, even though timer stays below 1 on every
            // later frame.
            completed = true;

            infoText.PunchIn();
            infoText.text = LocalizationAccessHelperExtensions.T("APPResetStory.02.RESETTING_STORY_COMPLETED");
            indicator.Kill();

            SaveManager.Instance.ResetStory();
        }

        if (timer < 0f)
        {
            SHGUI.current.viewQueue.Clear(); // what the menu's script queued before the reset would skip the new intro
            SHGUI.current.AddViewToQueue(new SHGUItempview(2f));
            SHGUI.current.gameObject.AddComponent<FirstLaunch>();
            SHGUI.current.AddViewOnTop(new APPkill());
            Kill();

			// These writes come after ResetStory has already run, and Save then persists them
			// together with the reset.
			SaveManager.Instance.SetValue("WasPlayedBefore", true);

			foreach (LevelInfo endlessLevel in LevelSetup.EndlessLevels)
			{
				SaveManager.Instance.SetValue(endlessLevel.SceneFileName + "endlessKillCount", 0);
			}

			SaveManager.Instance.Save();
        }
    }

    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        if (fadingOut)
        {
            return;
        }
        // Only Esc is handled. Cancelling before the 2.5 s mark leaves ResetStory uncalled.
        if (key == SHGUIinput.esc)
        {
            SHGUI.current.PopView();
        }
    }
}
