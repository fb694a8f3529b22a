/*
 * Scrolls a list of credit lines, revealing one at a time on timers and letting the player scroll
 * with up and down. Each line may carry a "key=text" prefix. The key's first letter chooses a
 * prompter or plain text and how long until the next line appears. A 't' key also turns on the
 * alternating scroll/skip hint. Views are created lazily into messagesDisplay, parallel to
 * messagesBackup. RefreshMessages places each one at its index minus the eased scrollIndex. Manual
 * scrolling holds a 3-second window, during which auto-scroll pauses and lines ahead of the
 * viewport are revealed at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class APPcreditconsole : SHGUIview
{
	public APPcreditconsole()
	{
		this.allowCursorDraw = false;
		this.messagesBackup = new List<string>();
		this.messagesDisplay = new List<SHGUIview>();
	}

	/// <summary>
	/// Does nothing until a 't' line has enabled it. The hint hides during manual scrolling.
	/// Otherwise it switches between the two localized texts every 1.5 s, re-fetching them on each
	/// switch and sliding the new text in from the right.
	/// </summary>
	private void UpdateInstrictions()
	{
		if (!this.allowTutorial)
		{
			return;
		}
		if (this.tutorialText == null)
		{
			this.tutorialText = new SHGUItext("", 62, 23, 'z', true).GoFromRight();
			this.AddSubView(this.tutorialText);
			this.tutorialText.hidden = true;
		}
		if (this.isScrollManual())
		{
			this.tutorialText.hidden = true;
			return;
		}
		if (this.tutorialText.hidden)
		{
			this.tutorialText.hidden = false;
			this.tutorialText.PunchIn(0f);
		}
		this.tutorialFlipTimer -= Time.unscaledDeltaTime;
		if (this.tutorialFlipTimer < 0f)
		{
			this.tutorialTexts = new string[]
			{
				LocalizationManager.Instance.GetLocalized("SCROLL_CREDITS_INPUT", Array.Empty<string>()),
				LocalizationManager.Instance.GetLocalized("SKIP_CREDITS_INPUT", Array.Empty<string>())
			};
			this.tutorialFlipTimer = 1.5f;
			if (this.tutorialText.text == this.tutorialTexts[0])
			{
				this.tutorialText.text = this.tutorialTexts[1];
				this.tutorialText.x = 62;
				this.tutorialText.GoFromRight();
				this.tutorialText.PunchIn(0.5f);
				return;
			}
			this.tutorialText.text = this.tutorialTexts[0];
			this.tutorialText.x = 62;
			this.tutorialText.GoFromRight();
			this.tutorialText.PunchIn(0.5f);
		}
	}

	public void SetStartIndex(int index)
	{
		this.displayIndex = 0;
		for (int i = 0; i < index; i++)
		{
			this.DisplayMessage();
			this.displayIndex++;
		}
		this.startIndex = index;
		this.displayIndex = index;
		this.scrollIndex = (float)index;
		this.targetScrollIndex = this.scrollIndex;
	}

	/// <summary>
	/// Adds a null view slot alongside each text, keeping both lists index-aligned.
	/// </summary>
	public void AddMessageToDisplay(string message)
	{
		this.messagesBackup.Add(message);
		this.messagesDisplay.Add(null);
	}

	public APPcreditconsole SetStartDelay(float delay)
	{
		this.startDelay = delay;
		return this;
	}

	public override void Update()
	{
		this.startDelay -= Time.unscaledDeltaTime;
		if (this.startDelay > 0f)
		{
			return;
		}
		// The divisor is 1, so the current speed equals the desired speed after this line.
		this.currentManualSpeed += (this.desiredManualSpeed - this.currentManualSpeed) / 1f;
		base.Update();
		this.UpdateInstrictions();
		this.manualScrollTimer -= Time.unscaledDeltaTime;
		this.manualScrollTimerLong -= Time.unscaledDeltaTime;
		// Eases a thirtieth of the remaining distance per frame.
		this.scrollIndex += (this.targetScrollIndex - this.scrollIndex) / 30f;
		if (this.targetScrollIndex > (float)this.displayIndex && this.manualScrollTimer < 0f)
		{
			this.targetScrollIndex = (float)this.displayIndex;
		}
		this.lineTimer -= Time.unscaledDeltaTime;
		if (this.lineTimer < 0f)
		{
			this.DisplayMessage();
			this.displayIndex++;
			// Auto-scroll follows new lines only after more than 22 lines past startIndex have
			// appeared, and only outside manual mode and before the end.
			if (!this.isScrollManual() && this.displayIndexReachedScrollableValue && !this.reachedEnd)
			{
				this.targetScrollIndex = (float)(this.displayIndex - this.height);
			}
		}
		if ((float)(this.displayIndex - this.startIndex) > (float)this.height)
		{
			this.displayIndexReachedScrollableValue = true;
		}
		// Scrolling ahead of the revealed lines forces more lines to be created, until the view is
		// at most two lines past displayIndex-height.
		if (this.displayAllAfterManualScroll && this.isScrollManual() && (this.displayIndexReachedScrollableValue || this.scrollIndex > (float)(this.displayIndex - this.height - 2)))
		{
			bool revealedAny = false;
			while (this.scrollIndex > (float)(this.displayIndex - this.height - 2))
			{
				this.DisplayMessage();
				this.displayIndex++;
				revealedAny = true;
			}
			if (revealedAny && this.targetScrollIndex < (float)(this.displayIndex - this.height + 3) && this.manualScrollTimerLong < 0f)
			{
				this.targetScrollIndex = (float)(this.displayIndex - this.height + 3);
			}
		}
		if (this.scrollIndex < -1f)
		{
			this.scrollIndex = -1f;
			this.targetScrollIndex = this.scrollIndex;
		}
		// The upper bound is the total line count minus 24, so the last lines stop at the bottom.
		if (this.scrollIndex > (float)(this.messagesBackup.Count - this.height - 2))
		{
			this.scrollIndex = (float)(this.messagesBackup.Count - this.height - 2);
			this.targetScrollIndex = this.scrollIndex;
		}
		this.RefreshMessages();
		// Once the player has scrolled manually, the console no longer closes itself at the end.
		if (this.reachedEnd && !this.displayAllAfterManualScroll)
		{
			this.Kill();
		}
	}

	public bool isScrollManual()
	{
		return this.manualScrollTimer > 0f;
	}

	public void Scroll(int amount, bool onupdate = false)
	{
		if (this.startDelay > 0f)
		{
			return;
		}
		this.desiredManualSpeed = (float)amount;
		// The step is the truncated current speed, forced to at least one line in the pressed
		// direction. For example, a speed of 4 from earlier down presses followed by amount -4
		// gives Min(4, -1) = -1. A step against the pending motion first drops the target back to
		// the current position and zeroes the speed.
		int scrollStep = (int)this.currentManualSpeed;
		if (amount > 0)
		{
			scrollStep = Math.Max(1, scrollStep);
		}
		else if (amount < 0)
		{
			scrollStep = Math.Min(scrollStep, -1);
		}
		this.displayAllAfterManualScroll = true;
		// Scroll calls with onupdate set do not extend the manual-scroll windows.
		if (!onupdate)
		{
			this.manualScrollTimer = 3f;
			this.manualScrollTimerLong = 0.1f;
		}
		if (scrollStep > 0)
		{
			if (this.targetScrollIndex < this.scrollIndex)
			{
				this.currentManualSpeed = 0f;
				this.targetScrollIndex = this.scrollIndex;
			}
		}
		else if (scrollStep < 0 && this.targetScrollIndex > this.scrollIndex)
		{
			this.currentManualSpeed = 0f;
			this.targetScrollIndex = this.scrollIndex;
		}
		this.targetScrollIndex += (float)scrollStep;
	}

	private void DisplayMessage()
	{
		int messageIndex = this.displayIndex;
		// Being called for the last index is enough to count as the end. Index 0 is never turned
		// into a view.
		if (messageIndex == this.messagesBackup.Count - 1)
		{
			this.reachedEnd = true;
		}
		if (messageIndex > 0 && messageIndex < this.messagesBackup.Count)
		{
			if (this.messagesDisplay[messageIndex] == null)
			{
				SHGUIview shguiview = null;
				string text = this.messagesBackup[messageIndex];
				if (text.Contains("="))
				{
					// Only the text between the first and second '=' is shown. The key's first
					// letter decides the view type.
					string[] keyParts = text.Split(new char[]
					{
						'='
					});
					string messageKey = keyParts[0];
					bool isTutorialKey = false;
					if (messageKey[0] == 't')
					{
						this.allowTutorial = true;
						isTutorialKey = true;
					}
					if (messageKey[0] == 'p')
					{
						SHGUIchatpositioner shguichatpositioner = new SHGUIchatpositioner(this.center ? SHGUIchatposition.right : SHGUIchatposition.normal);
						if (this.center)
						{
							shguichatpositioner.x = SHGUI.current.GetCenterX("");
						}
						SHGUIprompter shguiprompter = new SHGUIprompter(0, -1, 'w');
						shguiprompter.muteSounds = this.mute;
						shguiprompter.maxLineLength = 48;
						shguiprompter.SetInput(keyParts[1], true);
						shguichatpositioner.AddPrompter(shguiprompter);
						this.AddSubView(shguichatpositioner);
						shguiview = shguiprompter;
					}
					else if (messageKey[0] == 'w' || isTutorialKey)
					{
						// 'w' and 't' keys carry a millisecond delay after the letter, so
						// "w1500=Name" waits 1.5 s. A key with no number makes the parse throw.
						int millisecondsTimeout = int.Parse(messageKey.Substring(1));
						this.lineTimer = (float)millisecondsTimeout / 1000f;
						shguiview = new SHGUItext(keyParts[1], (this.center ? SHGUI.current.GetCenterX(keyParts[1]) : 0), -1, 'w', true);
						this.AddSubView(shguiview);
					}
					else if (messageKey[0] == 'o')
					{
						this.lineTimer = 4.5f;
						if (this.isMenuCredits)
						{
							this.lineTimer = 2.5f;
						}
						shguiview = new SHGUItext(keyParts[1], (this.center ? SHGUI.current.GetCenterX(keyParts[1]) : 0), -1, 'w', true);
						this.AddSubView(shguiview);
					}
					else
					{
						// Unknown keys leave lineTimer unchanged. Since it is already negative,
						// the next line appears on the next frame.
						shguiview = new SHGUItext(keyParts[1], (this.center ? SHGUI.current.GetCenterX(keyParts[1]) : 0), -1, 'w', true);
						this.AddSubView(shguiview);
					}
				}
				else
				{
					// Lines without '=' wait 0.3 s.
					this.lineTimer = 0.3f;
					shguiview = new SHGUItext(text, (this.center ? SHGUI.current.GetCenterX(text) : 0), -1, 'w', true);
					this.AddSubView(shguiview);
				}
				this.messagesDisplay[messageIndex] = shguiview;
			}
			this.RefreshMessages();
			return;
		}
		this.RefreshMessages();
	}

	private void RefreshMessages()
	{
		for (int i = 0; i < this.messagesDisplay.Count; i++)
		{
			SHGUIview shguiview = this.messagesDisplay[i];
			if (shguiview != null)
			{
				shguiview.y = i - (int)this.scrollIndex;
			}
		}
	}

	public override void ReactToInputKeyboard(SHGUIinput key)
	{
		base.ReactToInputKeyboard(key);
		if (key == SHGUIinput.up)
		{
			this.Scroll(-4, false);
			this.wait = 2;
		}
		else if (key == SHGUIinput.down)
		{
			this.Scroll(4, false);
			this.wait = 2;
		}
		else
		{
			// Two non-scroll inputs in a row zero the desired speed.
			this.wait--;
			if (this.wait <= 0)
			{
				this.desiredManualSpeed = 0f;
			}
		}
		if (key == SHGUIinput.esc)
		{
			this.Kill();
		}
	}

	public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
	{
		base.ReactToInputMouse(x, y, clicked, scroll);
	}

	public override void Redraw(int offx, int offy)
	{
		base.Redraw(offx, offy);
	}

	public float lineTimer;

	public int startIndex;

	public int displayIndex;

	public float scrollIndex;

	public float manualScrollTimerLong = 0.1f;

	public float targetScrollIndex;

	public float startDelay;

	public float manualScrollTimer = -1f;

	public float slowAppearTimer;

	public bool displayIndexReachedScrollableValue;

	public bool displayAllAfterManualScroll;

	public bool mute;

	private bool reachedEnd;

	public bool allowTutorial;

	public List<string> messagesBackup;

	public List<SHGUIview> messagesDisplay;

	public bool isMenuCredits;

	/// <summary>
	/// The number of visible rows, used in every scroll bound.
	/// </summary>
	private int height = 22;

	private string[] tutorialTexts;

	private SHGUItext tutorialText;

	private float tutorialFlipTimer = 1f;

	private float desiredManualSpeed;

	private float currentManualSpeed;

	public bool center = true;

	private int wait = 2;
}
