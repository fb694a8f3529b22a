/*
 * Short transitional views that freeze game time while they run. Constructing one sets
 * TimeControl.forcedTimeScale to 0 when a TimeControl instance exists, and OnFinish sets it to -1.
 * A view either mirrors the finished flag of a child registered with AddSubInterApp or, with no
 * such child, counts delay down in unscaled seconds and then calls OnFinish. Subclasses only add
 * child views or audio in their constructor or OnEnter.
 */
using UnityEngine;

/// <summary>
/// A class for interstitial apps - a super special kind of app that lasts for a couple of seconds and whose only goal is to dramatize a junction - main menu -> game, game -> game (load new level) map 
/// </summary>
public class INTERapp : SHGUIview
{
	public bool finished;
	public bool interAudioPlaying;
	protected AudioSource interAudio;
	private SHGUIview subInterApp;

	public float delay = 2f;
	public INTERapp()
	{
		if (TimeControl.Instance != null)
		{
			TimeControl.forcedTimeScale = 0f;
		}
	}

	/// <summary>
	/// Only the last child added this way is tracked for completion.
	/// </summary>
	public SHGUIview AddSubInterApp(SHGUIview interapp)
	{
		subInterApp = AddSubView(interapp);
		return interapp;
	}

	public INTERapp SetFast()
	{
		delay = 0.1f;
		return this;
	}

	/// <summary>
	/// finished mirrors the child only if it is an INTERapp, SHGUIanimationtimeline or
	/// APPplayrecordedtext. Other child types leave it unchanged, and this path never calls
	/// OnFinish.
	/// </summary>
	public override void Update()
	{
		base.Update();
		if (subInterApp != null)
		{
			if (subInterApp is INTERapp)
			{
				finished = (subInterApp as INTERapp).finished;
			}
			else if (subInterApp is SHGUIanimationtimeline)
			{
				finished = (subInterApp as SHGUIanimationtimeline).finished;
			}
			else if (subInterApp is APPplayrecordedtext)
			{
				finished = (subInterApp as APPplayrecordedtext).finished;
			}
		}
		else
		{
			delay -= Time.unscaledDeltaTime;
			if (delay < 0f)
			{
				OnFinish();
			}
		}
	}

	public virtual void OnFinish()
	{
		finished = true;
		if (TimeControl.Instance != null)
		{
			TimeControl.forcedTimeScale = -1f;
		}
	}

}

public class INTERmissing : INTERapp
{
	public INTERmissing()
	{
		AddSubView(new SHGUIrect(10, 5, SHGUI.current.resolutionX - 10, SHGUI.current.resolutionY - 5, 'w', '█'));
		string m = "_REQUESTED_LEVEL_LOAD_STYLE_NOT_FOUND";
		// Six doublings give 64 copies of the message, which BreakCut trims to the area inside the
		// rectangle.
		for (int i = 0; i < 6; i++)
		{
			m += m;
		}
		AddSubView(new SHGUItext(m, 11, 6, 'w', false).BreakCut(SHGUI.current.resolutionX - 21, SHGUI.current.resolutionY - 12));
	}
}


/// <summary>
/// A simple way to finish something without an animation
/// </summary>
public class INTERnone : INTERapp
{
	/// <summary>
	/// Marks itself done at once, though the base constructor has still set the forced time scale
	/// to 0.
	/// </summary>
	public INTERnone()
	{
		finished = true;
	}
}


public class INTERscramble : INTERapp
{
	private float mixerSubmasterVolume;
	private AudioSource modemSound;

	public INTERscramble()
	{
		AddSubView(new SHGUIscrambrect(0, 0, SHGUI.current.resolutionX - 1, SHGUI.current.resolutionY - 1));
	}

	public override void Update()
	{
		base.Update();
	}

	public override void OnEnter()
	{
		// Starts the looping loading sound only when no object with that name is found.
		if (GameObject.Find("audio: R_Terminal_LoadingC") == null)
		{
			modemSound = AudioManager.Instance.PlayClip(AudioManager.AudioClips["Sounds/Source/R_Terminal_LoadingC"], null, AudioManager.LoadingSoundVolume, AudioManager.Instance.mixerInterfaceLoading, 128, true, true);
		}
		mixerSubmasterVolume = -80f;
		AudioManager.Instance.AudioFadeOutSubmasterChannel();
		AudioSource audioSource = null;
		GameObject gameObject = GameObject.Find("_Player");
		if (gameObject != null)
		{
			audioSource = gameObject.GetComponent<AudioSource>();
		}
		// The player's AudioSource is stopped only if it is currently playing, and the base
		// OnEnter runs after all the audio changes.
		if (audioSource != null && audioSource.isPlaying)
		{
			audioSource.volume = -80f;
			audioSource.Stop();
		}
		base.OnEnter();
	}
}


public class INTERtunnelsIn : INTERapp
{
	public INTERtunnelsIn()
	{
		// The four tunnel variants differ only in the first two flags passed to APPtunnelsgeneric.
		AddSubInterApp(new APPtunnelsgeneric(true, false, false));
	}
}


public class INTERtunnelsInLong : INTERapp
{
	public INTERtunnelsInLong()
	{
		AddSubInterApp(new APPtunnelsgeneric(true, true, false));
	}
}


public class INTERtunnelsOut : INTERapp
{
	public INTERtunnelsOut()
	{
		AddSubInterApp(new APPtunnelsgeneric(false, false, false));
	}
}


public class INTERtunnelsOutLong : INTERapp
{
	public INTERtunnelsOutLong()
	{
		AddSubInterApp(new APPtunnelsgeneric(false, true, false));
	}
}
