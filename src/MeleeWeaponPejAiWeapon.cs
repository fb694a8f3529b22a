/*
 * Turns a melee pickup into an AI-held weapon. It clones the pickup under this object, copies the
 * pickup's look, grip, damage points, attack distance and colliders onto this weapon, and then
 * hides the clone. Drop returns that hidden clone to the world as a live throwable pickup, so
 * Setup must have run with a non-null pickup before Drop is called. The static helper copies box,
 * sphere, capsule and mesh colliders from one object to another.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class MeleeWeaponPejAiWeapon : KatanaPejAiWeapon
{
    public MeshRenderer Renderer;
    public MeshFilter Mesh;

    /// <summary>
    /// Hidden clone made in Setup; Drop reactivates it and returns it.
    /// </summary>
    protected GameObject pickupObject;

    public override void Setup(GameObject weaponPickup, BriraroAiController controller)
    {
        base.Setup(weaponPickup, controller);

        // Unlike the base class, this override needs a non-null weaponPickup, because it
        // instantiates the pickup and reads its pose.
        pickupObject = Instantiate(weaponPickup);
        pickupObject.transform.parent = gameObject.transform;
        pickupObject.transform.localPosition = Vector3.zero;
        pickupObject.transform.localRotation = Quaternion.identity;

        // Replaces the base placement with the pickup's world pose and then stores the resulting
        // local pose on the animator again.
        gameObject.transform.position = weaponPickup.transform.position;
        gameObject.transform.rotation = weaponPickup.transform.rotation;

        controller._animator.weaponBasePosition = gameObject.transform.localPosition;
        controller._animator.weaponBaseRotation = gameObject.transform.localRotation;

        // The clone's scale moves to this object and the clone resets to unit scale. Because the
        // clone is a child of this object, it keeps the same world size.
        gameObject.transform.localScale = pickupObject.transform.localScale;
        pickupObject.transform.localScale = Vector3.one;

        SimpleMeleeWeaponPickup weaponPickupComponent = pickupObject.GetComponent<SimpleMeleeWeaponPickup>();
        PejAiWeaponPickup aiWeaponPickup = pickupObject.GetComponent<PejAiWeaponPickup>();

        MeshRenderer mr = weaponPickupComponent.GetMeshRenderer();
        bool shattered = weaponPickupComponent.shatteredInstance.activeSelf;

        Renderer.sharedMaterial = mr.sharedMaterial; //shatteredInstance.activeSelf? whyyy lol, moze odwrotnie, ze jak nie zdazy sie zespawnic to meshe zostaja domyslne dla danego prefabu
        // The mesh and its local offset come from the pickup's renderer, so the held weapon looks
        // like the pickup.
        Mesh.mesh = mr.GetComponent<MeshFilter>().mesh;
        Mesh.transform.localPosition = mr.transform.localPosition;
        Mesh.transform.localRotation = mr.transform.localRotation;

        // A pickup with no left-hand grip makes the weapon one-handed; this method never sets
        // IsOneHanded back to false.
        if (aiWeaponPickup.LeftHandGrip != null)
        {
            LeftHandGrip.localPosition = aiWeaponPickup.LeftHandGrip.localPosition;
            LeftHandGrip.localRotation = aiWeaponPickup.LeftHandGrip.localRotation;
        }
        else
        {
            IsOneHanded = true;
        }
        // Damage points missing on the pickup leave the existing transforms unchanged.
        if (aiWeaponPickup.DamageRaycastStart != null)
        {
            DamageRaycastStart.localPosition = aiWeaponPickup.DamageRaycastStart.localPosition;
            DamageRaycastStart.localRotation = aiWeaponPickup.DamageRaycastStart.localRotation;
        }
        if (aiWeaponPickup.DamageRaycastEnd != null)
        {
            DamageRaycastEnd.localPosition = aiWeaponPickup.DamageRaycastEnd.localPosition;
            DamageRaycastEnd.localRotation = aiWeaponPickup.DamageRaycastEnd.localRotation;
        }

        AttackDistance = aiWeaponPickup.AttackDistance;

        // The clone's colliders are added to this object, and the clone is then hidden until Drop.
        CopyColliders(this.gameObject, pickupObject);
        pickupObject.SetActive(false);

    }

    public override GameObject Drop(Vector3 generalDirection, int OwnerID = -1, Collider[] handCollidersToIgnore = null)
    {
        // Does not call the base Drop. The hidden clone is reactivated, moved under the pickups
        // folder, given the owner ID and made instantly pickable.
        pickupObject.SetActive(true);
        pickupObject.transform.parent = Folders.Pickups;
        ThrowableItem item = pickupObject.GetComponent<ThrowableItem>();
        item.OwnerID = OwnerID;
        item.MakeInstantlyPickable();
        Rigidbody rigidbody = pickupObject.GetComponent<Rigidbody>();
        // When there is no Rigidbody, the item's kinematic default is cleared instead.
        if (rigidbody != null)
        {
            rigidbody.isKinematic = false;
        }
        else
        {
            item.defaultKinematic = false;
        }
        // Adds a ShatterGunPickup component to the returned object on every call.
        pickupObject.AddComponent<ShatterGunPickup>();

        return pickupObject;
    }

    /// <summary>
    /// Adds one collider to dst for each collider on src, copying shape values by type. Mesh
    /// colliders get no extra properties set here.
    /// </summary>
    public static void CopyColliders(GameObject dst, GameObject src)
    {
        foreach (BoxCollider element in src.GetComponents<BoxCollider>())
        {
            BoxCollider box = dst.AddComponent(element);
            box.center = element.center;
            box.size = element.size;
        }

        foreach (SphereCollider item in src.GetComponents<SphereCollider>())
        {
            SphereCollider sphere = dst.AddComponent(item);
            sphere.center = item.center;
            sphere.radius = item.radius;
        }

        foreach (CapsuleCollider elem in src.GetComponents<CapsuleCollider>())
        {
            CapsuleCollider capsule = dst.AddComponent(elem);
            capsule.center = elem.center;
            capsule.radius = elem.radius;
            capsule.height = elem.height;
            capsule.direction = elem.direction;

        }
        foreach (MeshCollider elem in src.GetComponents<MeshCollider>())
        {
            MeshCollider mesh = dst.AddComponent(elem);
        }

    }
}
