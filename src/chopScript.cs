using UnityEngine;

/// <summary>
/// Chops a ragdoll bone off its body: the bone and what hangs below it leave the skeleton and fall on their own. The
/// fill material is for the cut faces; the bone is cut at its joint, so there is no face to fill.
/// </summary>
public static class chopScript
{
	public static void ChopRagDollSUPERHOT(GameObject bone, Material fill = null)
	{
		Joint joint = bone.GetComponent<Joint>();
		if (joint != null) Object.Destroy(joint);
		bone.transform.SetParent(null, true);
		Rigidbody body = bone.GetComponent<Rigidbody>() ?? bone.AddComponent<Rigidbody>();
		body.isKinematic = false;
		body.useGravity = true;
	}
}
