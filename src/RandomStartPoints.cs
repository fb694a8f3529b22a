using UnityEngine;

using System;
public class RandomStartPoints : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// The seed comes from the current millisecond, so there are only 1000 possible start
		// sequences.
		UnityEngine.Random.seed = DateTime.UtcNow.Millisecond;
		Transform newPos = this.transform.GetChild(UnityEngine.Random.Range(0, this.transform.childCount)).transform;
		// The chosen child is moved up by 1.6 permanently before the teleport to it.
		newPos.transform.position += new Vector3 (0, 1.6f, 0);
		PlayerActions.InstantTeleport (newPos);
		Destroy (this.gameObject);
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
