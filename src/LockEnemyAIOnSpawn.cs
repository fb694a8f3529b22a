/*
 * Disables a spawned enemy's AI controller. It turns the controller back on once LockObject is
 * gone and a further AdditionalDelay of unscaled seconds has passed, then removes itself.
 */
using UnityEngine;

public class LockEnemyAIOnSpawn : MonoBehaviour, ISpawnListener {
	public GameObject LockObject;
	public float AdditionalDelay;

	private BriraroAiController myController;

	void Update () {
		if(myController && !LockObject)
		{
			if(AdditionalDelay <= 0f)
			{
				myController.enabled = true;
				Destroy(this);
			}
			AdditionalDelay -= Time.unscaledDeltaTime;
		}
	}

	public void OnEnemySpawned(GameObject enemy)
	{
		myController = enemy.GetComponent<BriraroAiController>();
		myController.enabled = false;
	}
}
