/*
 * Shows a red, centered error box with a blinking message and, after some blinks, a hint line, and
 * lets any key, enter, escape or a click dismiss it once the message has blinked at least once.
 * Builder-style setters adjust the timeout, a start delay, how many queued views to kill on
 * dismissal, and restricted instructions. When restricted instructions exist, dismissal is
 * refused: one of them is picked at random and flashed for a second with a sound. A successful
 * dismissal kills the box, invokes OnDismiss, and pops and instantly kills up to queueSkips views
 * from the SHGUI queue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class APPErrorMessage : SHGUIview
{
	private float timeOut;

	private bool doTimeOut;

	private SHGUIview instructions1;

	private SHGUIview instructions2;

	private SHGUIview frame;

	private SHGUIview text;

	private SHGUIview back;

	private float delay;

	public List<string> restrictedInstructions;

	public bool restrictDismissing;

	private SHGUIview restrictInstruction;

	private int instructionX;

	private int instructionY;

	private int queueSkips = 1;

	private string messageContent = string.Empty;

	private float blinkTime = 0.6f;

	private SHGUIblinkview blink;

	private SHGUIblinkview blink2;

	public Action OnDismiss;

	public APPErrorMessage()
	{
		this.Init("ERROR");
	}

	public APPErrorMessage(string message)
	{
		this.Init(message);
	}

	private void Init(string aMessage)
	{
		string text = aMessage;
		this.messageContent = text;
		char color = 'z';
		char textColor = 'w';
		string localized = LocalizationManager.Instance.GetLocalized("press any key", new string[0]);
		// The box fits the longer of message and hint: a 12-character message with a 15-character
		// hint gives width 15 and x = resolutionX / 2 - 7.
		int boxWidth = (localized.Length <= this.messageContent.Length) ? this.messageContent.Length : localized.Length;
		this.x = SHGUI.current.resolutionX / 2 - boxWidth / 2;
		this.y = 9;
		this.allowCursorDraw = false;
		this.blink = new SHGUIblinkview(this.blinkTime).SetFlipped();
		this.back = this.AddSubView(new SHGUIrect(-3, -1, boxWidth + 4, 3, '0', '▒', 2));
		this.frame = this.AddSubView(new SHGUIframe(-2, -1, boxWidth + 3, 3, color, null));
		this.AddSubView(this.blink);
		this.text = this.blink.AddSubView(new SHGUItext(text, (boxWidth + 2 - text.Length) / 2, 1, textColor, false));
		this.instructions2 = this.AddSubView(new SHGUItext(localized, 1, 3, 'z', false));
		this.instructions2.hidden = true;
		// Restricted instructions appear on the hint's row, starting at the message's length as x.
		this.instructionX = text.Length;
		this.instructionY = this.instructions2.y;
		this.dontDrawViewsBelow = false;
		this.restrictedInstructions = new List<string>();
		this.AddSubView(new SHGUIplaysound(SHGUIsound.incomingmessage));
		// SetRed runs while instructions1 is null, so only the frame, message and hint turn red
		// here.
		this.SetRed();
	}

	public APPErrorMessage SetTimeOut(float time)
	{
		this.timeOut = time;
		this.doTimeOut = true;
		// A timed box blinks faster, and Update hides its hint and background on every frame.
		this.blink.blinkTime = 0.3f;
		return this;
	}

	public APPErrorMessage SetRed()
	{
		this.frame.SetColorRecursive('r');
		this.text.SetColorRecursive('r');
		if (this.instructions1 != null)
		{
			this.instructions1.SetColorRecursive('r');
		}
		if (this.instructions2 != null)
		{
			this.instructions2.SetColorRecursive('r');
		}
		this.color = 'r';
		return this;
	}

	public APPErrorMessage SetDelay(float delay)
	{
		this.delay = delay;
		return this;
	}

	public APPErrorMessage SetQueueSkips(int skips)
	{
		this.queueSkips = skips;
		return this;
	}

	public APPErrorMessage AddRestrictInstruction(string i)
	{
		this.restrictedInstructions.Add(i);
		this.restrictDismissing = true;
		return this;
	}

	public override void Update()
	{
		base.Update();
		this.delay -= Time.unscaledDeltaTime;
		// While the delay is positive, the fade is forced down each frame; the timeout countdown
		// below starts only once fade reaches 0.99.
		if (this.delay > 0f)
		{
			this.ForceFadeRecursive(-5f);
		}
		if (this.restrictInstruction != null)
		{
			this.instructions2.hidden = true;
		}
		if (this.doTimeOut)
		{
			if (this.instructions1 != null)
			{
				this.instructions1.hidden = true;
			}
			this.instructions2.hidden = true;
			this.back.hidden = true;
		}
		// The hint reveals while BlinkCounter equals 5.
		if (this.blink.BlinkCounter == 5 && this.instructions2.hidden)
		{
			this.instructions2.hidden = false;
			this.instructions2.PunchIn(0f);
		}
		if (this.fade < 0.99f)
		{
			return;
		}
		if (this.doTimeOut)
		{
			this.timeOut -= Time.unscaledDeltaTime;
			if (this.timeOut < 0f)
			{
				this.Kill();
				this.doTimeOut = false;
			}
		}
	}

	public void Dismiss()
	{
		if (!this.restrictDismissing)
		{
			this.Kill();
			if (this.OnDismiss != null)
			{
				this.OnDismiss.Invoke();
			}
			// Pops queueSkips views (1 by default) after this box is killed, skipping null
			// results.
			for (int i = 0; i < this.queueSkips; i++)
			{
				SHGUIview shguiview = SHGUI.current.PopViewFromQueue();
				if (shguiview != null)
				{
					shguiview.KillInstant();
				}
			}
			return;
		}
		char c = 'w';
		if (this.restrictInstruction != null)
		{
			this.restrictInstruction.KillInstant();
			c = 'w';
		}
		if (this.color == 'r')
		{
			c = 'r';
		}
		this.restrictInstruction = null;
		// Random.Range with int arguments excludes the upper bound, so any stored instruction can
		// be chosen.
		string text = this.restrictedInstructions[UnityEngine.Random.Range(0, this.restrictedInstructions.Count)];
		this.restrictInstruction = new SHGUItempview(1f);
		this.restrictInstruction.AddSubView(new SHGUItext(text, this.instructionX, this.instructionY, c, false).GoFromRight());
		this.AddSubView(this.restrictInstruction);
		this.PunchIn(0.8f);
		this.restrictInstruction.PunchIn(0f);
		SHGUI.current.PlaySound(SHGUIsound.noescape);
	}

	public void Read()
	{
		SHGUI.current.AddViewOnTop(new APPkill());
	}

	public override void ReactToInputKeyboard(SHGUIinput key)
	{
		base.ReactToInputKeyboard(key);
		if (key == SHGUIinput.any || key == SHGUIinput.enter || key == SHGUIinput.esc)
		{
			// Keys are ignored until the first blink completes, so the box stays up for at least
			// one blink.
			if (this.blink.BlinkCounter >= 1)
			{
				this.Dismiss();
			}
		}
		// Clears Unity's input state after every key, so the same press doesn't also reach other
		// input readers this frame.
		Input.ResetInputAxes();
	}

	public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
	{
		base.ReactToInputMouse(x, y, clicked, scroll);
		if (clicked && this.blink.BlinkCounter >= 1)
		{
			this.Dismiss();
		}
	}
}
