/*
 * Builder-style configuration: each setter stores one value and returns the same instance for
 * chaining. ForwardAllPrompters walks a view tree depth-first and pushes every prompter it finds
 * toward completion.
 */
using UnityEngine;

public class SHGUIfastforwarder : SHGUIview 
{
	SHGUIview viewToFastForward;
	SHGUIscrambrect canvasForPopups;

	float popupRemovalWait = -1;
	float popupAddWait = -1;

	string popupText;

	public SHGUIfastforwarder()
	{
	}

	public SHGUIfastforwarder SetStandardSkipPopups()
	{
		popupText = "FASTFORWARD";
		return this;
	}

	public SHGUIfastforwarder AddSkipPopupText(string text)
	{
		popupText = text;
		return this;
	}

	public SHGUIfastforwarder SetViewToFastForward(SHGUIview v)
	{
		viewToFastForward = v;
		return this;
	}

	public SHGUIfastforwarder SetCanvasForPopups(SHGUIscrambrect v)
	{
		canvasForPopups = v;
		return this;
	}

	void ForwardAllPrompters (SHGUIview v)
	{
		for (int j = 0; j < v.children.Count; j++) 
		{
			var c = v.children [j];
			if (c is SHGUIprompter) 
			{
				SHGUIprompter prompter = c as SHGUIprompter;
				prompter.PunchIn (1.0f);
				// This runs up to three extra console steps and stops early once the prompter is
				// almost finished or fading out. One normal Update follows under the same
				// condition.
				for (int i = 0; i < 3; i++) 
				{
					if (!prompter.IsAlmostFinished () && !prompter.fadingOut) {
						prompter.UpdateConsole (true);
					}
				}

				if (!prompter.IsAlmostFinished () && !prompter.fadingOut) {
					prompter.Update ();
				}
			}
			// The recursion also descends into the prompters' own children.
			ForwardAllPrompters (c);
		}
	}

	public override void Update()
	{
	}

	string GetRandomText()
	{
		return popupText;
	}
}
