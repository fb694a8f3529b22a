/*
 * Destroys any object that enters this trigger unless it is tagged Player.
 */
using UnityEngine;

public class GameObjectKiller : MonoBehaviour {

	void OnTriggerEnter(Collider col) {
		if (col.gameObject.tag != "Player") {
			Destroy(col.gameObject);
		}
	}
}
