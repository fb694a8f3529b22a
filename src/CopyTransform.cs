/*
 * Each frame moves this object to the Parent object's position, when Parent is set.
 */
using UnityEngine;

public class CopyTransform : MonoBehaviour {
	public GameObject Parent;
	
	void Update () {
		if (Parent != null) {
			gameObject.transform.position = Parent.transform.position;
		}
	}
}
