/*
 * Builds a level script in Start on the LevelTimeline base. Start is a plain void method that
 * returns at once, so each call adds a step, and the steps run in order later. After load, the
 * script plays DogDoor, spawns the first enemies, teleports the player and shows lines whose keys
 * pass through T(). Next come a spawned TestSubject01 and the activation of TeleportPower. Gates
 * on the enemy count then reverse the door, free the player's movement and load the next level.
 */
using UnityEngine;

public class TheyAreYourTools_C_2FlowControlVariant1: LevelTimeline
{
	public GameObject TestSubject01;
	public GameObject TeleportTo01;
	public GameObject StopDog;
	public GameObject ToolsEnemies;
	public ObjectTransformer DogDoor;
	public Transform GoToPoint;
	public GameObject DoorTrigger;
	public GameObject TeleportPower;

	void Start()
	{	
		Init();
		WaitForLevelLoad();

		Deactivate(TeleportPower);
		ExecuteFunction(()=> DogDoor.Play());
		SpawnEnemy(ToolsEnemies);		
		TeleportPlayer(TeleportTo01.gameObject);
		StandardFadeIn(1f);
		DisplayText("TheyAreYourTools_C_2FlowControlVariant1.01.LEAVE_YOUR_PRISON".T(), 0.4f);	
		// Reaching DoorTrigger does not end the section, because the next step puts the player
		// back at TeleportTo01.
		WaitUntilPlayerEntersTrigger(DoorTrigger);
		TeleportPlayer(TeleportTo01.gameObject);
		DisplayText("TheyAreYourTools_C_2FlowControlVariant1.02.NOT_LIKE_THAT".T(), 0.4f);		
		ExecuteFunction(()=> flow.LockPlayerMovementTowardPoint(GoToPoint));
		WaitRealtime(3);
		Wait(0.5f);
		DisplayText("TheyAreYourTools_C_2FlowControlVariant1.03.YOUR_FLESH_IS_YOUR_CELL".T(), 0.3f);
		Wait(0.5f);
		SpawnEnemy(TestSubject01);		
		DisplayText("TheyAreYourTools_C_2FlowControlVariant1.04.TAKE_OVER_THIS_BODY".T(), 0.4f);
		WaitRealtime(2);
		Activate(TeleportPower);
			
		EnemyCountBelowWithSpawners(2);

		

		ExecuteFunction(()=> flow.ReleasePlayerMovementTowardsPoint());
		ExecuteFunction(()=> DogDoor.PlayReversed());
		WaitRealtime(1);
		DisplayText("TheyAreYourTools_C_2FlowControlVariant1.05.GET_USED_TO_IT".T(), 0.4f);
		Wait(4);
		DisplayText("TheyAreYourTools_C_2FlowControlVariant1.06.DO_IT_AGAIN".T(), 0.4f);

		EnemyCountBelowWithSpawners(1);
		
		WaitRealtime(1);
		DisplayText("TheyAreYourTools_C_2FlowControlVariant1.07.YOUR_BRAIN_FITS_THE_PURPOSE".T(), 1);
		WaitRealtime(3.5f);
		ImplementedAction(() => flow.LoadNextLevel());
    }
}
