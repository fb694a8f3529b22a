/*
 * Shows a centred box that reports a story reset, waits, and then restarts the game from the first
 * level. The constructor builds the box and keeps the status text and loading indicator, so Update
 * can later swap the message and stop the indicator. Update runs a countdown that starts only once
 * the view has fully faded in. Esc pops the view unless it is fading out.
 */
using UnityEngine;

public class APPSoftReset : SHGUIview
{
	SHGUItext infoText;
	SHGUILoadingIndicator indicator;
	bool completed;
	float timer = 3.5f;


	public APPSoftReset()
	{
		dontDrawViewsBelow = false;
		string text = LocalizationAccessHelperExtensions.T("APPResetStory.01.RESETTING_STORY_IN_PROGRESS");
		int boxWidth = 32;
		int contentOffsetX = 1;
		SHGUIview sHGUIview = AddSubView(new SHGUIview());
		// Half the box width of 32 centres the box horizontally, and the vertical offset of 4
		// matches the box height.
		sHGUIview.x = SHGUI.current.resolutionX / 2 - boxWidth / 2;
		sHGUIview.y = SHGUI.current.resolutionY / 2 - 4;
		sHGUIview.AddSubView(new SHGUIrect(0, 0, boxWidth, 4, '0', ' ', 2));
		sHGUIview.AddSubView(new SHGUIframe(0, 0, boxWidth, 4, 'w', null));
		infoText = new SHGUItext(text, 1 + contentOffsetX, 2, 'w', false);
		sHGUIview.AddSubView(infoText);
		indicator = new SHGUILoadingIndicator(29 + contentOffsetX, 2, 0.05f, 'w');
		sHGUIview.AddSubView(indicator);
		sHGUIview.AddSubView(new SHGUItext(LocalizationManager.Instance.GetLocalized("CANCEL_INPUT"), boxWidth - 3, 4, 'w', false).GoFromRight());
	}

	public override void Update()
	{
		base.Update();
		if (fade >= 0.99f)
		{
			// The timer starts at 3.5 s, so the completed message appears 2.5 s after fade-in,
			// when the timer drops below 1, and the level launches after 3.5 s.
			timer -= Time.unscaledDeltaTime;
			if (timer < 1f && !completed)
			{
				string text = LocalizationAccessHelperExtensions.T("APPResetStory.02.RESETTING_STORY_COMPLETED");
				completed = true;
				infoText.PunchIn(0f);
				infoText.text = text;
				indicator.Kill();
			}
			if (timer < 0f)
			{
				SHGUI.current.AddViewOnTop(new APPkill());
				if (AchievementManager.Instance != null)
				{
					AchievementManager.Instance.WeaponAchievement.ClearCurrentGameStats();
				}
				Kill();
				piOsMenuLauncher.ForceFirstLaunch = true;
				APPlaunchlevel view = new APPlaunchlevel(LevelSetup.GetLevelInfoBySceneFileName("PCFirst", 0), "INTERnone");
				SHGUI.current.AddViewOnTop(view);
			}
		}
	}

	public override void ReactToInputKeyboard(SHGUIinput key)
	{
		if (fadingOut)
		{
			return;
		}
		if (key == SHGUIinput.esc)
		{
			SHGUI.current.PopView();
		}
	}
}
