/*
 * Reads the layer of any collider entering its trigger and looks up the Debris layer, but does
 * nothing with either value.
 */
using UnityEngine;


[AddComponentMenu("SUPERHOT/Player/Player Debris Reaction")]

[RequireComponent(typeof(CapsuleCollider))]

public class PlayerDebrisReaction : MonoBehaviour 
{	
	[SerializeField]
	AnimationCurve curve;

	float lastShakeGlowTime;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	void OnTriggerEnter(Collider col) 
	{
		int layer = col.gameObject.layer;
		LayerMask.NameToLayer("Debris");
	}
}
