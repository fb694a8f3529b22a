/*
 * Shows a centred popup with a chat-style message and a progress bar that fills over
 * DownloadingTime seconds of unscaled time. The constructor builds every child view but does not
 * attach any of them. Update first counts down WaitBeforeDisplay, then attaches the children and
 * raises OnDownloadingStarted. After that it advances the bar, and finally it kills the popup and
 * raises OnDownloadingFinished.
 */
using UnityEngine;
using System;

public class SHGUIDownloadingPopup : SHGUIview 
{
	public float DownloadingTime = 2f;
	int width = 36;
	int height = 7;
	SHGUIframe frame;
	SHGUIrect background;
	SHGUIprogressbar downloadingBar;
	SHGUItext message;
	SHGUIline separator;

	public float WaitBeforeDisplay;

	bool displayed;
	public SHGUIguruchatwindow chat;

	float elapsedDownloadingTime;
	public Action OnDownloadingFinished;
	public Action OnDownloadingStarted;

	public SHGUIDownloadingPopup(string msg)
	{
		Init();

		chat = new SHGUIguruchatwindow(null);
		chat.SetContent(msg);
		chat.x = 1;
		chat.y = 3;
		chat.ShowInstantPunchIn();
		chat.frameElement.hidden = true;


		// The height follows the message: a three-line message gives 4 + 3 = 7.
		height = 4 + chat.GetPrompter().CountLines();

		// With width 36 and height 7, integer division puts the origin 19 columns left of centre
		// and 5 rows above it.
		x = SHGUI.current.GetCenterX("") - width / 2 - 1;
		y = SHGUI.current.GetCenterY() - height / 2 - 2;
		
		background = new SHGUIrect(-1, 1, width + 1, height - 1, '█','0',2);
		frame = new SHGUIframe(0,3,width,height,'w');
		downloadingBar = new SHGUIprogressbar (0,1,width-2,"","");
		(downloadingBar.frame as SHGUIframe).SetColor('w');

		message = new SHGUItext ("message", 3, 1, 'z');
		message.BreakTextForLineLength (width-2);

		overrideFadeOutSpeed = 2f;
		separator = new SHGUIline (0,width,3, true,'w');
		separator.SetStyle ("├─┤");
	}

	public override void Update ()
	{
		if (!displayed) 
		{
			//make sure this view is a child of interactable view or has no parent
			if (parent == null || (parent != null &&  parent.id == SHGUI.current.GetInteractableView().id))
				WaitBeforeDisplay -= Time.unscaledDeltaTime;

			if (WaitBeforeDisplay < 0) 
			{
				AddChildren ();
				displayed = true;
			}
			return;
		}

		// While fading out, the timer and the bar stay frozen.
		if (fadingOut) return;

		elapsedDownloadingTime += Time.unscaledDeltaTime;

		downloadingBar.currentProgress = Mathf.Clamp01(elapsedDownloadingTime /DownloadingTime);

		// The extra 0.25 s keeps the full bar on screen briefly; with DownloadingTime 2 the popup
		// closes after 2.25 s.
		if (elapsedDownloadingTime > DownloadingTime + 0.25f) 
		{
			Kill ();
			if (OnDownloadingFinished != null)
				OnDownloadingFinished ();
		}


	}

	/// <summary>
	/// Called once from Update. It raises OnDownloadingStarted, attaches the prebuilt children and
	/// then calls PunchIn(0.5f).
	/// </summary>
	void AddChildren()
	{
		if (OnDownloadingStarted != null)
			OnDownloadingStarted ();

		AddSubView (background);
		AddSubView (frame);
		AddSubView (chat);
		AddSubView (downloadingBar);
		AddSubView (message);
		AddSubView (separator);
		PunchIn (0.5f);
	}
}
