/*
 * Turns the child object made by GunPickup.Init into a trigger sphere on the pickups layer, or
 * destroys that child when its parent has no GunPickup.
 */
using UnityEngine;

public class GunPickupCollider : MonoBehaviour
{
	public GunPickup pickupScript;

	private void Start()
	{
		gameObject.layer = LayerMask.NameToLayer("Pickups");
		gameObject.tag = "GroundGun";
		pickupScript = transform.parent.gameObject.GetComponent<GunPickup>();
		if (pickupScript == null)
		{
			Destroy(gameObject);
			return;
		}
		if (gameObject.GetComponent<Collider>() == null)
		{
			SphereCollider sphereCollider = gameObject.AddComponent<SphereCollider>();
			sphereCollider.radius = GunPickup.colliderRadius;
			sphereCollider.isTrigger = true;
		}
	}
}
