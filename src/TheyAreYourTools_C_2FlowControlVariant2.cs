/*
 * Queues a short corridor level: it spawns enemies, applies a Timeshift, fades in and teleports
 * the player. It shows a line and waits until the enemy count is below 1, meaning none are left.
 * It then shows a second line and loads the next level.
 */
using UnityEngine;

public class TheyAreYourTools_C_2FlowControlVariant2: LevelTimeline
{
	public GameObject TeleportToCorridor;
	public GameObject CorridorEnemies;

	private void Start()
	{	
		Init();
		WaitForLevelLoad();
		
		SpawnEnemy(CorridorEnemies);		
		Timeshift(0.5f, 1.0f);
		
		StandardFadeIn(1f);
		TeleportPlayer(TeleportToCorridor.gameObject);
		DisplayText("TheyAreYourTools_C_2FlowControlVariant2.01.HOTSWITCH_NOW".T(), 0.4f);
		EnemyCountBelow(1);	
		Wait(1.0f);
		DisplayText("TheyAreYourTools_C_2FlowControlVariant2.02.YOUR_MIND_IS_SOFTWARE".T(), 0.5f);
		WaitRealtime(3);
		ImplementedAction(() => flow.LoadNextLevel());
    }
}
