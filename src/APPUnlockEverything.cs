/// <summary>
/// Shows a centered 32-column framed box that reports unlocking, then writes a fully unlocked save
/// state. Update does nothing until the view's fade reaches 0.99. It then counts the timer down in
/// unscaled time. Once the timer drops below one second, it swaps the text, kills the spinner, and
/// writes save values, story progress and endless kill counts before saving. At zero the view
/// closes itself, and Escape pops it early unless it is already fading out.
/// </summary>
public class APPUnlockEverything : SHGUIview
{
	private SHGUItext infoText;

	private SHGUILoadingIndicator indicator;

	private bool completed;

	private float timer = 3.5f;

	public APPUnlockEverything()
	{
		dontDrawViewsBelow = false;
		int boxWidth = 32;
		int textOffset = 1;
		SHGUIview box = AddSubView(new SHGUIview());
		box.x = SHGUI.current.resolutionX / 2 - boxWidth / 2;
		// The box is 4 rows tall, so this puts its top 4 rows above the screen's vertical center.
		box.y = SHGUI.current.resolutionY / 2 - 4;
		box.AddSubView(new SHGUIrect(0, 0, boxWidth, 4));
		box.AddSubView(new SHGUIframe(0, 0, boxWidth, 4));
		infoText = new SHGUItext("UNLOCKING IN PROGRESS", 1 + textOffset, 2);
		box.AddSubView(infoText);
		indicator = new SHGUILoadingIndicator(29 + textOffset, 2);
		box.AddSubView(indicator);
		box.AddSubView(new SHGUItext(LocalizationManager.Instance.GetLocalized("CANCEL_INPUT"), boxWidth - 3, 4).GoFromRight());
	}

	public override void Update()
	{
		base.Update();
		// The countdown runs only once the fade-in is at least 0.99.
		if (!(fade < 0.99f))
		{
			timer -= UnityEngine.Time.unscaledDeltaTime;
			// The completed flag keeps the save writes to one pass, made while the timer is
			// between 1 and 0.
			if (timer < 1f && !completed)
			{
				completed = true;
				infoText.PunchIn();
				infoText.text = "  UNLOCKING COMPLETED";
				indicator.Kill();
				SaveManager.Instance.SetValue("WasPlayedBefore", value: true);
				SaveManager.Instance.SetValue("lastPlayedLevel", new LevelInfo
				{
					SceneFileName = "BeltatixTraitorElevator_P"
				});
				SaveManager.Instance.SetValue("highestfinishedLevel", "GameData.Story.Level.name.HACKERG_LVL".T());
				SaveManager.Instance.SetValue("totalKills", 9999);
				SaveManager.Instance.SetValue("storyFinished", value: true);
				SaveManager.Instance.SetValue("unlockEverything", value: true);
				SaveManager.Instance.AddUnlockedFolderTag(1337);
				foreach (LevelInfo endlessLevel in LevelSetup.EndlessLevels)
				{
					SaveManager.Instance.SetValue(endlessLevel.SceneFileName + "endlessKillCount", 9999);
				}
				SaveManager.Instance.Save();
			}
			if (timer < 0f)
			{
				Kill();
			}
		}
	}

	public override void ReactToInputKeyboard(SHGUIinput key)
	{
		if (!fadingOut && key == SHGUIinput.esc)
		{
			SHGUI.current.PopView();
		}
	}
}
