/*
 * On waking in play mode the object switches itself off; outside play mode it is kept active.
 */
using UnityEngine;

public class DeactivateInGame : MonoBehaviour {
	
	void Start () {
		if (Application.isPlaying) {
			gameObject.SetActive (false);
		} else {
			gameObject.SetActive (true);
		}
	}

	void Awake () {
		if (Application.isPlaying) {
			gameObject.SetActive (false);
		} else {
			gameObject.SetActive (true);
		}
	}

	void Update () {
	}

}
