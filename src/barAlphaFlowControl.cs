/*
 * Scripts a bar level: a brief time shift, black segue text and two timed lines. Then all four
 * doors open in one step while two enemy groups spawn and a spawner starts, with the kill-all
 * ending last.
 */
using UnityEngine;



using Utilities.CameraEffects;


public class barAlphaFlowControl : LevelTimeline {


	public GameObject enemy1;
	public GameObject enemy2;
	public GameObject spawner;

	public ObjectTransformer door1;
	public ObjectTransformer door2;
	public ObjectTransformer door3;
	public ObjectTransformer door4;

	// Start is called before the first frame update

	void Start() {

		Init();
		WaitForLevelLoad();
		
		Timeshift(0.1f, 1.0f);
		WaitRealtime(0.1f);
		BlackSegway("barAlphaFlowControl.01.D_WRONG_PLACE".T());
		DisplayText("barAlphaFlowControl.02.WRONG_TIME".T(), 0.6f);
		// Five real-time seconds separate the two lines of text.
		WaitRealtime(5.0f);
		DisplayText("barAlphaFlowControl.03.MORE_SHOTS".T(), 0.4f);
        ExecuteFunction(() => { 
			door1.Play();
			door2.Play();
			door3.Play();
			door4.Play();	
		});
		SpawnEnemy(enemy1);
		SpawnEnemy(enemy2);
		Activate(spawner);
		
		KillemAllEnding(false);
	

	}
}
