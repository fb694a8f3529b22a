/*
 * At Start, tunes each child rigidbody of a ragdoll. Drag is set to 6 and its collider gets
 * RagdollMaterial. Body parts are picked out by the text after ':' in the GameObject name and
 * given collider sizes and CharacterJoint limits.
 */
using System;
using UnityEngine;

public class SuitGuyRagdollAdjuster : MonoBehaviour
{
	public bool AndThenITookAnArrowToTheKnee;

	public PhysicMaterial RagdollMaterial;

	private void Start()
	{
		Rigidbody[] componentsInChildren = GetComponentsInChildren<Rigidbody>();
		foreach (Rigidbody rigidbody in componentsInChildren)
		{
			CapsuleCollider component = rigidbody.gameObject.GetComponent<CapsuleCollider>();
			BoxCollider boxCollider = rigidbody.gameObject.GetComponent<BoxCollider>();
			SphereCollider sphereCollider = rigidbody.gameObject.GetComponent<SphereCollider>();
			CharacterJoint joint = rigidbody.gameObject.GetComponent<CharacterJoint>();
			// The mass-based drag is overwritten at once, so every rigidbody ends with drag 6.
			rigidbody.drag = rigidbody.mass / 10f;
			rigidbody.drag = 6f;
			rigidbody.GetComponent<Collider>().material = RagdollMaterial;
			// A name with no ':' has no nameParts[1], so the lookup throws. Names are expected to look
			// like "prefix:Bone".
			string[] nameParts = rigidbody.gameObject.name.Split(':');
			string text = nameParts[1];
			// Each rigidbody needs a Collider, and each listed part needs its matching component:
			// a capsule for the legs and arms, a sphere for Head, a box for Spine, and a
			// CharacterJoint for the upper arms and Head. Without it, the assignment throws.
			switch (text)
			{
			case "LeftUpLeg":
			case "RightUpLeg":
				component.radius = 0.08f;
				break;
			case "LeftLeg":
			case "RightLeg":
				component.radius = 0.06f;
				component.height = 0.3f;
				component.center = new Vector3(0f, 0.26f, 0f);
				break;
			case "LeftArm":
			case "RightArm":
				component.radius = 0.06f;
				joint.swing1Limit = new SoftJointLimit
				{
					limit = 10f
				};
				joint.swing2Limit = new SoftJointLimit
				{
					limit = 120f
				};
				joint.lowTwistLimit = new SoftJointLimit
				{
					limit = -180f
				};
				joint.highTwistLimit = new SoftJointLimit
				{
					limit = 20f
				};
				break;
			case "LeftForeArm":
			case "RightForeArm":
				component.radius = 0.043f;
				component.center = new Vector3(0f, 0.17f, 0f);
				component.height = 0.25f;
				break;
			case "Head":
				sphereCollider.radius = 0.122f;
				joint.swing1Limit = new SoftJointLimit
				{
					limit = 90f
				};
				joint.swing2Limit = new SoftJointLimit
				{
					limit = 90f
				};
				break;
			case "Spine":
				boxCollider.size = new Vector3(0.34f, 0.46f, 0.22f);
				boxCollider.center = new Vector3(0f, 0.24f, 0f);
				break;
			// Hips and any unlisted names are left unchanged.
			case "Hips":
				break;
			}
		}
	}
}
