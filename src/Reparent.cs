/*
 * At start, moves the object under TargetParent; with no target, it is detached to the scene root
 * and reset to the origin with identity rotation.
 */
using UnityEngine;

public class Reparent : MonoBehaviour {

    public Transform TargetParent;

	// Use this for initialization
	void Start () {
        transform.SetParent(TargetParent);
        if (TargetParent == null) { 
            transform.position = Vector3.zero;
            transform.rotation = Quaternion.identity;
        }
	}
}
