/*
 * While a collider with an attached rigidbody stays in this trigger, objects on the Pickups,
 * DeadEnemies or Debris layers get Force added as a velocity change on every physics step, so mass
 * does not scale the push.
 */
using UnityEngine;

public class SHForceField : MonoBehaviour {

	public Vector3 Force = Vector3.zero;

	void OnTriggerStay(Collider other)
	{
		if (other.attachedRigidbody != null)
		{
			if (other.gameObject.layer == LayerMask.NameToLayer("Pickups") || other.gameObject.layer == LayerMask.NameToLayer("DeadEnemies") || other.gameObject.layer == LayerMask.NameToLayer("Debris"))
			{
				other.attachedRigidbody.AddForce(Force, ForceMode.VelocityChange);
			}
		}
	}
}
