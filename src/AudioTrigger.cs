/*
 * On the first Player-tagged entry, plays the clip in 3D on the voice mixer, or with fadeOutAudio
 * passes its name to FindObjectAndFade instead.
 */
using UnityEngine;

public class AudioTrigger : MonoBehaviour
{
	public AudioClip Audio;

	public bool fadeOutAudio;

	private bool activated;

	private void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.tag == "Player" && !activated)
		{
			if (Audio != null)
			{
				if (!fadeOutAudio)
				{
					AudioManager.Instance.PlayClip(Audio, null, 1f, AudioManager.Instance.mixerInterfaceVoice, 128, handles: false, is2D: false, is3D: true);
				}
				else
				{
					AudioManager.Instance.FindObjectAndFade(Audio.name, 0.5f, 0f, fadeOut: true, destroy: true);
				}
			}
			// Set even when no clip is assigned, so later entries do nothing.
			activated = true;
		}
	}
}
