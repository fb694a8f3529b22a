using System;
using UnityEngine;

public class SuitGuyRagdollAdjuster : MonoBehaviour
{
	public bool AndThenITookAnArrowToTheKnee;

	public PhysicMaterial RagdollMaterial;

	/// <summary>
	/// Runs once at startup and tunes every child rigidbody. The bone name is the part of the
	/// object name after its first ':'.
	/// </summary>
	private void Start()
	{
		Rigidbody[] componentsInChildren = GetComponentsInChildren<Rigidbody>();
		foreach (Rigidbody rigidbody in componentsInChildren)
		{
			CapsuleCollider component = rigidbody.gameObject.GetComponent<CapsuleCollider>();
			BoxCollider component2 = rigidbody.gameObject.GetComponent<BoxCollider>();
			SphereCollider component3 = rigidbody.gameObject.GetComponent<SphereCollider>();
			CharacterJoint component4 = rigidbody.gameObject.GetComponent<CharacterJoint>();
			rigidbody.drag = rigidbody.mass / 10f;
			rigidbody.drag = 6f;
			rigidbody.GetComponent<Collider>().material = RagdollMaterial;
			// A name with no ':' has no array[1], so the lookup throws. Names are expected to look
			// like "prefix:Bone".
			string[] array = rigidbody.gameObject.name.Split(':');
			string text = array[1];
			// Each case sets values on the collider or joint it expects on that bone, and a
			// missing one makes the assignment throw. Hips and any bone not listed keep their
			// collider as authored.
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
				component4.swing1Limit = new SoftJointLimit
				{
					limit = 10f
				};
				component4.swing2Limit = new SoftJointLimit
				{
					limit = 120f
				};
				component4.lowTwistLimit = new SoftJointLimit
				{
					limit = -180f
				};
				component4.highTwistLimit = new SoftJointLimit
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
				component3.radius = 0.122f;
				component4.swing1Limit = new SoftJointLimit
				{
					limit = 90f
				};
				component4.swing2Limit = new SoftJointLimit
				{
					limit = 90f
				};
				break;
			case "Spine":
				component2.size = new Vector3(0.34f, 0.46f, 0.22f);
				component2.center = new Vector3(0f, 0.24f, 0f);
				break;
			case "Hips":
				break;
			}
		}
	}
}
