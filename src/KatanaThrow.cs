/*
 * Handles the contacts of a thrown katana. While it is moving, its trigger breaks glass and
 * shatters guns it passes through. A bullet touching the trigger shatters the katana itself.
 * AttachKatanaToBodyPart pins the katana to a body part's rigidbody with a self-anchoring
 * FixedJoint, and it turns off the trigger so the attached blade stops reacting.
 */
using UnityEngine;

public class KatanaThrow : MonoBehaviour {

	public GameObject EnemyImpactParticlesPrefab;
	public Rigidbody ParentRigidBody;
	public KatanaPickup KatanaPickup;
    public Collider Trigger;

	public bool DroppedByEnemy;

	private GameObject _bodyPart;
	private Vector3 _positionOffset;
	private Quaternion _rotationOffset;

	public Vector3 GetVelocity()
	{
		return ParentRigidBody.velocity;
	}

	public void AttachKatanaToBodyPart(GameObject bodyPart) 
    {
		// Physics is changed and the trigger turned off before the joint is added, so the blade no
		// longer breaks things while it is attached.
		KatanaPickup.DisablePhysics( false, false );
        Trigger.enabled = false;
        
        KatanaPickup.MakeInstantlyPickable();

		KatanaPickup.BodyPart = bodyPart;
		KatanaPickup.FixedJoint = KatanaPickup.gameObject.AddComponent<FixedJoint>();
		KatanaPickup.FixedJoint.autoConfigureConnectedAnchor = true;
		KatanaPickup.FixedJoint.connectedBody = bodyPart.GetComponent<Rigidbody>();
    }

    void OnTriggerEnter(Collider other)
    {
	    // A katana dropped by an enemy ignores every contact.
	    if (DroppedByEnemy)
			return;

        if (other.gameObject.layer == LayerMask.NameToLayer("Glass")) 
        {
            // The 0.1 speed threshold stops a blade that is lying still or barely moving from
            // breaking things.
            if (ParentRigidBody.velocity.magnitude > 0.1f)
            {
                var breakGlass = other.gameObject.GetComponent<BreakGlass>();
                breakGlass.Break();
                // The scattering push always has magnitude 20 along the flight direction, whatever
                // the speed.
                breakGlass.InitRadialScattering(KatanaPickup.transform.position, ParentRigidBody.velocity.normalized * 20f);
                PlayerActions.ShakeGlowReaction(0.1f);
            }
        }
        else if (other.gameObject.layer == LayerMask.NameToLayer("Pickups")) 
        {
            if (ParentRigidBody.velocity.magnitude > 0.1f)
            {
                var gun  = other.gameObject.GetComponent<GunPickup>();
                // The collider may sit on a child of the gun, so the parents are searched too.
                if (gun == null)
                    gun = other.gameObject.GetComponentInParent<GunPickup>();
                if (gun != null && !gun.IsInPickupAnimation)
                    gun.Shatter();
            }
        }
        else if (other.gameObject.layer == LayerMask.NameToLayer("Bullets"))
        {
            KatanaPickup.Shatter();
        }
    }
}
