/*
 * Implements a shotgun that fires a spread of pelletCount bullets. Attack only checks readiness,
 * plays sounds, resets the delay and alerts AI within 5 units. The pellets spawn later, when
 * UpdateDeferredBulletSpawn sees the flag set. Pellets of one shot ignore each other's collisions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShotGunPejAiWeapon : GunPejAiWeapon
{
	private void Awake()
	{
		// These are fixed hold offsets for this weapon. Initialize primes the delay and alertness.
		this.PejAiPosition = new Vector3(-0.1240326f, 0.1237748f, 0.005692706f);
		this.VirtualPosition = new Vector3(0f, 0.1459759f, -0.4270722f);
		this.Initialize();
	}

	public void Start()
	{
	}

	public override void UpdateDeferredBulletSpawn()
	{
		if (this.deferredBulletSpawn)
		{
			List<GameObject> list = new List<GameObject>();
			Vector3 forward = base.transform.forward;
			// The first pellet starts 1.16 units ahead with slight jitter and is passed speed -1.
			// The other pellets get about 0.1 of direction jitter and a speed within ±1/15 of
			// projectileSpeed, so 28 gives about 26.1 to 29.9.
			Vector3 forward2 = forward * 1.16f + UnityEngine.Random.insideUnitSphere / 35f;
			list.Add(this.SpawnBulletKurwaLate(this.bulletSpawnPoint.position + forward2, -1f, true));
			for (int i = 0; i < this.pelletCount - 1; i++)
			{
				Vector3 forward3 = forward + UnityEngine.Random.insideUnitSphere / 15f * 1.5f;
				list.Add(this.SpawnBulletKurwaLate(this.bulletSpawnPoint.position + forward3, this.projectileSpeed + UnityEngine.Random.Range(-this.projectileSpeed / 15f, this.projectileSpeed / 15f), false));
			}
			this.IgnoreCollisions(list);
			this.deferredBulletSpawn = false;
		}
	}

	public override void Attack(Vector3 target)
	{
		if (this.IsAttackReady() == true)
		{
			this.ShootHappened = true;
			if (this.shootSfxPrefab != null)
			{
				AudioManager.Instance.PlaySound(this.shootSfxPrefab, base.transform.position, 0f, 128);
				if (this.shellDropSfxPrefab != null)
				{
					base.Invoke("ShellDropSound", 0.8f);
				}
			}
			this.deferredBulletSpawn = true;
			this.ResetAttackDelay();
			BriraroAiManager.CURRENT.AlertInRadius(base.transform.position, 5f, 0f, 0f);
		}
	}

	/// <summary>
	/// Disables collision for every pair of pellets. Six pellets give 15 pairs.
	/// </summary>
	private void IgnoreCollisions(List<GameObject> bullets)
	{
		for (int i = 0; i < bullets.Count; i++)
		{
			for (int j = i + 1; j < bullets.Count; j++)
			{
				Physics.IgnoreCollision(bullets[i].GetComponent<Collider>(), bullets[j].GetComponent<Collider>());
			}
		}
	}

	private void ShellDropSound()
	{
		if (!AudioManager.Instance.lastPlayTime.ContainsKey(this.shootSfxPrefab))
		{
			return;
		}
		// The shell sound plays only when the recorded shoot-sound time is more than 2 seconds
		// old.
		if (AudioManager.Instance.lastPlayTime[this.shootSfxPrefab] + 2f < Time.realtimeSinceStartup)
		{
			AudioManager.Instance.PlaySound(this.shellDropSfxPrefab, base.transform.position + new Vector3(0f, -1f, 0f), 0f, 128);
		}
	}

	public int pelletCount = 6;
}
