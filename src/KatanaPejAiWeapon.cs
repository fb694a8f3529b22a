/*
 * Melee weapon held by an AI in its melee socket, with a left-hand grip, an attack distance and
 * two points that define a damage ray. Setup places it at the pickup's pose, or at the socket
 * origin when there is no pickup, and stores that local pose on the controller's animator. Drop
 * flags the returned pickup as dropped by an enemy. CheckDamage casts a ray between the two
 * points.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class KatanaPejAiWeapon : PejAiWeapon
{
    public Transform LeftHandGrip;
    public float AttackDistance;
    public Transform DamageRaycastStart;
    public Transform DamageRaycastEnd;
    public bool IsOneHanded;

    public override void Setup(GameObject weaponPickup, BriraroAiController controller)
    {
        base.Setup(weaponPickup, controller);

        // The weapon is parented to the socket first, so the pickup's world pose becomes a
        // socket-local pose that the animator then records.
        gameObject.transform.parent = controller._meleeWeaponSocket.transform;
        if (weaponPickup != null)
        {
            gameObject.transform.position = weaponPickup.transform.position;
            gameObject.transform.rotation = weaponPickup.transform.rotation;
        }
        else
        {
            gameObject.transform.localPosition = Vector3.zero;
            gameObject.transform.localRotation = Quaternion.identity;
        }

        controller._animator.weaponBasePosition = gameObject.transform.localPosition;
        controller._animator.weaponBaseRotation = gameObject.transform.localRotation;
    }

    public override GameObject Drop(Vector3 generalDirection, int OwnerID = -1, Collider[] handCollidersToIgnore = null)
    {
        GameObject pickupObject = base.Drop(generalDirection, OwnerID, handCollidersToIgnore);

        // Marks the dropped item as dropped by an enemy and makes it pickable by enemies again.
        pickupObject.GetComponentInChildren<KatanaThrow>().DroppedByEnemy = true;
        pickupObject.GetComponentInChildren<GunPickup>().unpickableByEnemy = false;

        return pickupObject;
    }
    public bool CheckDamage(CustomCollider customCollider)
    {
        bool result = false;

        // Returns false when either ray endpoint is unassigned.
        if (DamageRaycastStart != null && DamageRaycastEnd != null)
        {
            result = customCollider.Raycast(DamageRaycastStart.position, DamageRaycastEnd.position);
        }

        return result;
    }
}
