/*
 * Once the Animator's layer 0 state has played to its end, every child rigidbody becomes kinematic
 * and the Animator is removed.
 */
using UnityEngine;

public class DelayAnimationStart : MonoBehaviour {

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (GetComponent<Animator> () != null) {
			if (GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).normalizedTime >= 1) {
				foreach(Rigidbody rg in GetComponentsInChildren<Rigidbody>())
					rg.isKinematic = true;
				Destroy (GetComponent<Animator> ());
			}
		}
	}
}
