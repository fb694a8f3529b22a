/*
 * Train fight sequence. After the fade-in, Door1's transformers play and the first enemies and the
 * conductor spawn. A prompt shows once fewer than five remain. Below two, Door2 plays and
 * SecondEnemies spawns; below two again, Door3 plays and KillemAllEnding closes the level.
 */
using UnityEngine;


public class TrainFightFlowControl : LevelTimeline
{
	public GameObject FirstEnemies;
	public GameObject SecondEnemies;
	public GameObject Conductor;
	public GameObject Door1;
	public GameObject Door2;
	public GameObject Door3;

	private void Start()
	{
		Init();
		WaitForLevelLoad();
		Timeshift(0.21f, 1);
		StandardFadeIn(1f);
		DisplayText(LocalizationAccessHelperExtensions.T("TrainFightFlowControl.01.HEAD_OUT"), 0.4f);
		PlayObjectTransformers(Door1);
		SpawnEnemy(FirstEnemies);
		SpawnEnemy(Conductor);
		EnemyCountBelow(5);
		DisplayText(LocalizationAccessHelperExtensions.T("TrainFightFlowControl.02.YOUR_STOP"), 0.4f);
		EnemyCountBelow(2);
		PlayObjectTransformers(Door2);
		SpawnEnemy(SecondEnemies);
		Wait(0.5f);
		EnemyCountBelow(2);
		PlayObjectTransformers(Door3);
		DisplayText(LocalizationAccessHelperExtensions.T("TrainFightFlowControl.03.TICKETS_PLEASE"), 0.4f);
		KillemAllEnding();
	}
}
