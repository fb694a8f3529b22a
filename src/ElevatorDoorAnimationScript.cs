using UnityEngine;
public class ElevatorDoorAnimationScript : MonoBehaviour {
 
public GameObject ObstacleObject;
	public float delay = 2.0f;// delay for door opening
	public float obstacleRemovedDelay = 1.0f;
	public GameObject EnemyToBeActivated;

	bool opened;
	// Use this for initialization
	void Start ()
  {
  }
	// Update is called once per frame
	void Update ()
  {
		// opened makes this run once, so the animation starts and the obstacle's Destroy is
		// scheduled a single time.
		if (!opened) {
		delay -= Time.deltaTime;
		if (delay < 0.0f) {
			gameObject.GetComponent<Animation> ().Play ();
			Destroy (ObstacleObject, obstacleRemovedDelay);
			opened = true;
		}
	}
	}
}
