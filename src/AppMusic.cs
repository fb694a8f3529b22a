/*
 * Plays a music clip from Resources "Music/" on an AudioSource added to the SHGUI game object. The
 * source starts playing silent. OnEnter plays it and fades the volume up to audioVolume over
 * volumeFadeinTime. Kill stops and destroys the source, and Esc, Enter or a click pop the view
 * unless interaction is off.
 */
using UnityEngine;

public class AppMusic : SHGUIappbase {
	
	public bool allowInteraction = true;

	SHGUItext text;
	AudioSource audio;
	GameObject audioGameObject;
	int frameCounter = 0;
	public bool FinishedPlaying;
	public float audioVolume = 1;

	public float volumeFadeinTime = 0;
	public AppMusic(string audioFileName, bool loop = true, float volume = 1, float fadeinTime = 0) : base("audio-player"){
		text = AddSubView(new SHGUItext("", 1, 1, 'w')) as SHGUItext;
		var ac = Resources.Load("Music/" + audioFileName, typeof(AudioClip)) as AudioClip;
		audio = SHGUI.current.gameObject.AddComponent<AudioSource>();
		audio.clip = ac;
		audio.loop = loop;
		volumeFadeinTime = fadeinTime;
		this.audioVolume = volume;
		// Starting at zero volume leaves the fade in OnEnter to bring the sound up.
		audio.volume = 0;
		audio.outputAudioMixerGroup = AudioManager.Instance.mixerMaster;
		audio.Play();
	}

	
	public override void OnEnter()
	{
		audio.Play();
		AudioManager.Instance.FadeInAudio(audio.gameObject, volumeFadeinTime, audioVolume);
	}
	
	public override void Kill()
	{
		// A view that is already fading out has already stopped its audio, so a repeated Kill
		// returns here.
		if (fadingOut) return;
		audio.Stop();
		Object.Destroy(audio);
		base.Kill();
	}
	public override void ReactToInputKeyboard(SHGUIinput key)
	{
		if (fadingOut) return;
		if (!allowInteraction) return;
		if (key == SHGUIinput.esc)
			SHGUI.current.PopView();
		if (key == SHGUIinput.enter) {
			SHGUI.current.PopView();
		}
	}
	int lastCursorX;
	int lastCursorY;
	public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
	{
		if (fadingOut) return;
		if (!allowInteraction) return;
		lastCursorX = x;
		lastCursorY = y;
		if (clicked)
			SHGUI.current.PopView();
	}

	float videoTime = 0;
	public override void Update() {
		base.Update();
	}

	public override void Redraw(int offx, int offy) {
		base.Redraw(offx, offy);
		// The app frame is drawn over the base content.
		APPFRAME.Redraw(offx, offy);
	}
}
