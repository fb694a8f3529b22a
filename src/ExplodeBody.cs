/*
 * On start, shatters the head of the body on this object, raises its explosion force to 10000,
 * then removes each child body part.
 */
using System;
using UnityEngine;

public class ExplodeBody : MonoBehaviour
{
	// Use this for initialization
	private void Start()
	{
		GetComponent<BodyMeshCutter>().GetBodyPart(BodyMeshCutter.BodyPart.Head).RemoveBodyPart(BodyPartMeshCutter.CutMode.Shatter, true, true, 0f);
		GetComponent<BodyMeshCutter>().ExplosionForce = 10000f;
		foreach (BodyPartMeshCutter bodyPartMeshCutter in GetComponent<BodyMeshCutter>().GetComponentsInChildren<BodyPartMeshCutter>())
		{
			// Random.value above 0.9 cuts a part, about one in ten; the rest shatter.
			bodyPartMeshCutter.RemoveBodyPart((UnityEngine.Random.value > 0.9f) ? BodyPartMeshCutter.CutMode.Cut : BodyPartMeshCutter.CutMode.Shatter, true, true, 0f);
		}
	}

	// Update is called once per frame
	private void Update()
	{
	}
}
