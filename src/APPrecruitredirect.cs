/*
 * Shows a red "acquiring code" box for 3 s after fade-in, then checks for a cached id and a
 * discount claim token. When both are non-empty it pops and kills the view and opens an external
 * page. Otherwise it adds a failure box and stops all further checks. Esc pops the view unless it
 * is fading out.
 */
using UnityEngine;
using Assets.Scripts.Utilities.Replays;

public class APPrecruitredirect : SHGUIview
{
	private const int TextOffset = 2;

	private SHGUIview _text;
	private SHGUIview _loadingIndicator;
	private SHGUIview _container;

	private bool _failedToReachServer;

	private float _timer = 3f;

	public APPrecruitredirect ()
	{
        dontDrawViewsBelow = false;

		int containerWidth;

		string codeLine = LocalizationAccessHelperExtensions.T("APPrecruitredirect.commandText.01.ACQUIRING_CODE");
		// Fits the localized line plus its left inset and room for the loading indicator, which
		// sits at codeLine.Length + 4.
		containerWidth = codeLine.Length + 3 + 4;

		_container = AddSubView(new SHGUIview());
		_container.x = SHGUI.current.resolutionX / 2 - (containerWidth / 2);
		_container.y = SHGUI.current.resolutionY / 2 - 4;
		_container.AddSubView(new SHGUIrect(0, 0, containerWidth, 4, '0', ' ', 2));
		_container.AddSubView(new SHGUIframe(0, 0, containerWidth, 4, 'r', null));

		_container.AddSubView(new SHGUItext(codeLine, 3, 2, 'r', false));
		_container.AddSubView(new SHGUILoadingIndicator(codeLine.Length + 2 + TextOffset, 2, 0.05f, 'r'));

		_container.AddSubView(new SHGUItext(LocalizationManager.Instance.GetLocalized ("CANCEL_INPUT"), containerWidth - 3, 4, 'r', false).GoFromRight());
	}

	public override void Update ()
	{
		base.Update ();

		// Once the failure box is shown, Update does nothing more, so the failure path cannot
		// repeat.
		if (_failedToReachServer)
		{
			return;
		}

		if(this.fade < 0.99f)
        {
            return;
        }

		_timer -= Time.unscaledDeltaTime;

		// Meet requirements to reaccess SUPERHOT KILLSTAGRAM?
		if (_timer < 0f && !fadingOut)
		{
			if (!string.IsNullOrEmpty(KillstagramIdManager.Instance.GetCachedKillstagramId()) &&
				!string.IsNullOrEmpty(KillstagramIdManager.Instance.AcquireDiscountClaimToken()))
			{
				SHGUI.current.PopView();
				Kill();

				Application.OpenURL("http://recruit-portal.example/recruit/RECRUIT_CODE");
			}
			else
			{
				_failedToReachServer = true;

				string content = LocalizationAccessHelperExtensions.T("APPkillstagram.commandText.02.FAILED_TO_REACH_SERVER");

				int containerWidth = content.Length + 4 + 1;

				// A second container is added over the first. The original box stays as a subview.
				_container = AddSubView(new SHGUIview());
				_container.x = SHGUI.current.resolutionX / 2 - (containerWidth / 2);
				_container.y = SHGUI.current.resolutionY / 2 - 4;
				_container.AddSubView(new SHGUIrect(0, 0, containerWidth, 4, '0', ' ', 2));
				_container.AddSubView(new SHGUIframe(0, 0, containerWidth, 4, 'r', null));

				_container.AddSubView(new SHGUItext(content, 3, 2, 'r', false));
				_container.AddSubView(new SHGUItext(LocalizationManager.Instance.GetLocalized ("CANCEL_INPUT"), containerWidth - 3, 4, 'r', false).GoFromRight());
			}
		}
	}

	public override void ReactToInputKeyboard (SHGUIinput key)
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
