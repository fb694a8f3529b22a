/*
 * Shows this object only when MainDebug.active is set, then removes itself.
 */
using UnityEngine;

public class ActiveInDebugOnly : MonoBehaviour {
	void Start () {

		gameObject.SetActive(MainDebug.active);
		GetComponent<Renderer>().enabled = MainDebug.active;
		Destroy(this);
	}
}
