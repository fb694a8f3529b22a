/*
 * Level script laid out in Start as LevelTimeline steps: after load it gives the player the Katana
 * and fades in. It shows a localized line, and once no enemies remain it shows a second line and
 * spawns EnemiesToSpawn, then calls KillemAllEnding when those are cleared too.
 */
using UnityEngine;
using Assets.Scripts;

public class Beltatix_dog_ballroom_PFlowControl : LevelTimeline
{
	private void Start()
	{
		Init();
		
		WaitForLevelLoad();
		
		GiveWeaponToPlayer(this.Katana);
		
		StandardFadeIn(1f);
		
		WaitRealtime(1f);

		DisplayText(LocalizationAccessHelperExtensions.T("Beltatix_dog_ballroom.02.GET_DOWN"), 0.4f, false);

		Wait(0.1f);
		EnemyCountBelow(1);
		DisplayText(LocalizationAccessHelperExtensions.T("Beltatix_dog_ballroom.03.HIGHER_UP"), 0.7f, false);
		SpawnEnemy(EnemiesToSpawn);
		WaitRealtime(1f);
		EnemyCountBelow(1);
        KillemAllEnding(false);
    }

	public GameObject EnemiesToSpawn;

    public GameObject RestartBlock;

    public GameObject Katana;

    public Material Concrete;
}
