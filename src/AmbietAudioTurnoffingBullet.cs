/*
 * Fades three ambient sounds as the player nears a nearby bullet, then stops them when the player
 * reaches it. Start caches the first sound and the player. FindBulletAndStart must be called after
 * Start: it finds the other two sounds, disables the fader on the first, picks the first bullet
 * within 10 units of the player, restarts that bullet's audio with a new clip and sets started.
 * Update then sets all three volumes from the player's distance to that bullet.
 */
using System;
using UnityEngine;

public class AmbietAudioTurnoffingBullet : MonoBehaviour
{
	private Transform bullet;

	private AudioSource ambient;

	private AudioSource ambient2;

	private AudioSource ambient3;

	private Transform player;

	private bool started;

	private void Start()
	{
		ambient = GameObject.Find("ATM sound").GetComponent<AudioSource>();
		player = PlayerActions.CURRENT.transform;
	}

	public void FindBulletAndStart()
	{
		ambient2 = GameObject.Find("audio: R_WorldDistortion_2").GetComponent<AudioSource>();
		ambient3 = GameObject.Find("audio: R_Atm_weird_wind").GetComponent<AudioSource>();
		ambient.gameObject.GetComponent<atmSoundFader>().enabled = false;
		Bullet[] bullets = UnityEngine.Object.FindObjectsOfType<Bullet>();
		foreach (Bullet bullet in bullets)
		{
			if (Vector3.Distance(bullet.transform.position, player.position) < 10f)
			{
				this.bullet = bullet.transform;
				break;
			}
		}
		AudioSource component = this.bullet.gameObject.GetComponent<AudioSource>();
		component.Stop();
		component.clip = AudioManager.AudioClips["Sounds/Source/R_Bullet_evil_2"];
		component.time = 0f;
		component.Play();
		started = true;
	}

	private void Update()
	{
		if (started)
		{
			// Distance is divided by 5, so 2 units gives 0.4, and the threshold of 0.05 is reached
			// only when the player is within 0.25 units.
			float value = Vector3.Distance(bullet.position, player.position) / 5f;
			if (value > 0.05f)
			{
				ambient.volume = Mathf.Clamp(value, 0f, 0.6f);
				ambient2.volume = Mathf.Clamp(value, 0f, 0.8f);
				// The third sound follows a tenth of the value and is capped at 0.05, so at 2
				// units it plays at 0.04.
				ambient3.volume = Mathf.Clamp(value * 0.1f, 0f, 0.05f);
			}
			else
			{
				ambient.Stop();
				ambient2.Stop();
				ambient3.Stop();
				// Clearing started stops all further volume updates, so the sounds stay stopped
				// until FindBulletAndStart runs again.
				started = false;
			}
		}
	}
}
