/*
 * Shows a centred box reading "opening" with a loading indicator. After 5 s of unscaled time,
 * counted only once the view is fully faded in, it checks the cached Killstagram id. With an id,
 * it pops the view, kills itself and opens the frontend URL built from the id and the claim token.
 * Without one, it adds a second box with a failure message and stops counting. Esc pops the view
 * at any time unless it is fading out.
 */
using Assets.Scripts.Utilities.Replays;
using UnityEngine;

public class APPkillstagram : SHGUIview
{
	private const int TextOffset = 2;

	private SHGUIview _text;

	private SHGUIview _loadingIndicator;

	private SHGUIview _container;

	private bool _failedToReachServer;

	private float _timer = 5f;

	public APPkillstagram()
	{
		dontDrawViewsBelow = false;
		string text = "APPkillstagram.commandText.01.OPENING_KILLSTAGRAM".T();
		// The box is the text length plus 7 columns wide, which leaves room for the text at column
		// 3 and the indicator just after it. The container is centred horizontally and placed 4
		// rows above the screen's middle.
		int x = SHGUI.current.resolutionX / 2 - (text.Length + 3 + 4) / 2;
		_container = AddSubView(new SHGUIview());
		_container.x = x;
		_container.y = SHGUI.current.resolutionY / 2 - 2 * 2;
		int boxWidth = text.Length + 3 + 4;
		_container.AddSubView(new SHGUIrect(0, 0, boxWidth, 2 * 2, '0', ' ', 2));
		_container.AddSubView(new SHGUIframe(0, 0, boxWidth, 2 * 2, 'r', null));
		_container.AddSubView(new SHGUItext(text, 3, 2, 'r', false));
		_container.AddSubView(new SHGUILoadingIndicator(text.Length + 2 + 2, 2, 0.05f, 'r'));
		_container.AddSubView(new SHGUItext(LocalizationManager.Instance.GetLocalized("CANCEL_INPUT"), boxWidth - 3, 2 * 2, 'r', false).GoFromRight());
	}

	public override void Update()
	{
		base.Update();
		// After the failure box is shown, _failedToReachServer stops the timer, so the server
		// check runs at most once per instance.
		if (!_failedToReachServer && !(fade < 0.99f))
		{
			_timer -= Time.unscaledDeltaTime;
			if (_timer < 0f && !fadingOut)
			{
				if (string.IsNullOrEmpty(KillstagramIdManager.Instance.GetCachedKillstagramId()))
				{
					_failedToReachServer = true;
					string text = "APPkillstagram.commandText.02.FAILED_TO_REACH_SERVER".T();
					int x = SHGUI.current.resolutionX / 2 - (text.Length + 4 + 1) / 2;
					// The failure container is added on top of the first one; the opening box
					// stays a subview underneath.
					_container = AddSubView(new SHGUIview());
					_container.x = x;
					_container.y = SHGUI.current.resolutionY / 2 - 2 * 2;
					int boxWidth = text.Length + 4 + 1;
					_container.AddSubView(new SHGUIrect(0, 0, boxWidth, 2 * 2, '0', ' ', 2));
					_container.AddSubView(new SHGUIframe(0, 0, boxWidth, 2 * 2, 'r', null));
					_container.AddSubView(new SHGUItext(text, 3, 2, 'r', false));
					_container.AddSubView(new SHGUItext(LocalizationManager.Instance.GetLocalized("CANCEL_INPUT"), boxWidth - 3, 2 * 2, 'r', false).GoFromRight());
				}
				else
				{
					SHGUI.current.PopView();
					Kill();
					Application.OpenURL($"{KillstagramController.FrontendAddress}/u/{KillstagramIdManager.Instance.GetCachedKillstagramId()}/{KillstagramIdManager.Instance.GetCachedKillstagramClaimToken()}");
				}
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
