/*
 * Tracks trigger colliders carrying WatchedTag, so ObjectHasEntered is true while at least one of
 * them is inside.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelTimelineTriggerChecker : MonoBehaviour {

	private List<Collider> currentlyCollidingObjects = new List<Collider> ();

	public bool ObjectHasEntered {
		get{ return currentlyCollidingObjects.Count > 0; }
	}
	public string WatchedTag = "";

	bool triggered;

	void OnTriggerEnter(Collider other){
		if (other.CompareTag (WatchedTag)) {
			currentlyCollidingObjects.Add (other);
			triggered = true;
		}
	}
	void OnTriggerStay(Collider other){
		// Once anything has been recorded, stay events stop adding; triggered is never reset.
		if (triggered)
			return;
		if (other.CompareTag (WatchedTag)) {
			currentlyCollidingObjects.Add (other);
			triggered = true;
		}
	}
	void OnTriggerExit(Collider other){
		if (other.CompareTag (WatchedTag))
			currentlyCollidingObjects.RemoveAll (x => x == other);
	}
}
