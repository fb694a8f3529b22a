/*
 * Shows text on the ASCII game screen after a Player-tagged collider enters. Entry only arms the
 * trigger, and Update then counts delay down in scaled or unscaled time. Once delay drops below
 * zero, it shows the text as a padded line, as queued figlet pieces or as a prompter, and may play
 * a sound. It then destroys its GameObject.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Utilities;
using UnityEngine;

public class CyberTextTrigger : MonoBehaviour
{
	public string text;

	public bool UseLocalizedText;

	public float delay;

	public bool useUnscaledTime = true;

	public float destroyFigletAfter = 1f;

	private List<string> figletList = new List<string>();

	private bool activated;

	public bool isPrompter;

	public bool isFiglet;

	public bool isRed;

	public bool WithSound;

	private void Update()
	{
		if (!activated)
		{
			return;
		}
		delay -= ((!useUnscaledTime) ? Time.deltaTime : Time.unscaledDeltaTime);
		if (delay < 0f)
		{
			// With no AppAsciiGame instance the trigger stays armed and retries every frame, while
			// delay keeps falling.
			if (AppAsciiGame.Instance == null)
			{
				return;
			}
			if (!isPrompter)
			{
				if (!isFiglet)
				{
					SHGUIview sHGUIview = AppAsciiGame.Instance.DisplayText(" " + ((!UseLocalizedText) ? text : text.T()) + " ");
					if (isRed)
					{
						sHGUIview.SetColorRecursive('r');
					}
				}
				else
				{
					string[] pieces = ((!UseLocalizedText) ? text : text.T()).Split('|');
					for (int i = 0; i < pieces.Length; i++)
					{
						// t is declared inside the loop, so each delegate captures its own piece.
						// With destroyFigletAfter 1, "A|B|C" shows A, B and C at 0, 1 and 2
						// seconds.
						string t = pieces[i];
						DelayedInvokeMarshal.Instance.Enqueue(delegate
						{
							SHGUI.current.DisplayFiglet(t, destroyFigletAfter, FigletFontType.Alphabet, true, null);
						}, destroyFigletAfter * (float)i, true);
					}
				}
			}
			else
			{
				AppAsciiGame.Instance.DisplayPrompter((!UseLocalizedText) ? text : text.T());
			}
			if (WithSound)
			{
				AudioManager.Instance.PlayClip(AudioManager.AudioClips["CyberPrompter"], null, 1f, AudioManager.Instance.mixerInterfaceSFX, 128, handles: true, is2D: false, is3D: false);
			}
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.tag == "Player")
		{
			activated = true;
		}
	}
}
