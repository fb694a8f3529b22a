/*
 * Held form of a ThrowableItem. Pickup keeps the ground object for throwing and builds a visual
 * copy named Container under this weapon, with shadows off, every material replaced and its pickup
 * script and collider removed. Attack throws it. GetThrowawayGameObject reactivates the original
 * ground object for the throw. Throw tuning values are copied from the item at pickup.
 */
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.Rendering;
using Utilities;

public class ThrowableItemWeapon : Weapon
{
    [Header("ThrowableItemWeapon")]
    public GameObject groundObject;

    public Material fovIndependentMaterial;

    private Material[] tempMaterials;

    protected bool startRecordingOnPickup = true;

    protected override void Awake()
    {
        base.Awake();
        // Set after base.Awake so this value replaces any the base assigns.
        throwAwaySpawnDistance = 0.075f;
    }

    public override void Attack(UnityEngine.Ray ray, UnityEngine.LayerMask mask)
    {
        if (isWeaponReady())
        {
            Throw();
            AnalProbe.ActionListBuilder.Append("t");
            AudioManager.Instance.PlayClip(SFXAttack);
        }
    }

    public override GameObject GetThrowawayGameObject()
    {
        groundObject.SetActive(true);
        ThrowableItem component = groundObject.GetComponent<ThrowableItem>();
        if (component != null)
        {
            // So the item's pending pickup-animation callback does not deactivate it again after
            // it re-enters the scene.
            component.SkipOnWeaponPickupAnimationComplete = true;
        }
        foreach (LanridorThis lanridorThis in groundObject.GetComponentsInChildren<LanridorThis>())
        {
            lanridorThis.StartRecording();
        }
        return groundObject;
    }

    public override void Pickup(GunPickup pickup, bool silent = false)
    {
        base.Pickup(pickup, silent);
        // A pickup on the DeadEnemies layer is detached from its enemy first.
        if (pickup.gameObject.layer == LayerMask.NameToLayer("DeadEnemies"))
        {
            pickup.DetachFromEnemy();
        }
        Crosshair2D.Instance.SetCrosshairType(CrosshairType.Gun, false);
        groundObject = pickup.gameObject;
        throwawayModel = groundObject;
        // The error-suppression flag is raised only for the Instantiate call.
        MaterialDefinitions.Instance.IgnoreNoMaterialDefinitionError = true;
        GameObject cont = Instantiate(groundObject);
        MaterialDefinitions.Instance.IgnoreNoMaterialDefinitionError = false;
        foreach (Renderer componentsInChild in cont.GetComponentsInChildren<Renderer>())
        {
            componentsInChild.shadowCastingMode = ShadowCastingMode.Off;
            Material[] materials = componentsInChild.sharedMaterials;
            // Every slot gets the same definition-list material. The array is written back because
            // sharedMaterials returns a copy.
            for (int j = 0; j < componentsInChild.sharedMaterials.Length; j++)
            {
                materials[j] = MaterialDefinitions.Instance.Definitions[3].Material;
            }
            componentsInChild.sharedMaterials = materials;
            RendererWrapper component = componentsInChild.GetComponent<RendererWrapper>();
            if (component != null)
            {
                component.Destroy();
            }
        }
        ThrowableItem weapon = (ThrowableItem)(pickup as ThrowableItem);
        cont.transform.parent = transform;
        cont.transform.localPosition = weapon.weaponContainerPosition;
        cont.transform.localRotation = UnityEngine.Quaternion.Euler(weapon.weaponContainerRotationEuler);
        cont.name = "Container";
        UnityEngine.Rigidbody originalRigidbody = cont.GetComponent<Rigidbody>();
        if (originalRigidbody != null)
        {
            originalRigidbody.isKinematic = true;
        }
        // Stripped before its GunPickup is removed, since the strip runs on that script; with the
        // collider gone too, the copy is only visual.
        cont.gameObject.GetComponent<GunPickup>().StripToUseAsAWeapon();
        Destroy(cont.gameObject.GetComponent<GunPickup>());
        Destroy(cont.gameObject.GetComponent<Collider>());
        cont.layer = LayerMask.NameToLayer("Weapon");
        UseCustomAngularVelocity = weapon.UseCustomAngularVelocity;
        CustomAngularVelocity = weapon.CustomAngularVelocity;
        UseCustomThrowRotation = weapon.UseCustomThrowRotation;
        CustomThrowRotationAxis = weapon.CustomThrowRotationAxis;
        cont.SetActive(true);
        SetupContainer();
        // Recorders in the copy are cleared and restarted in Weapon mode.
        if (startRecordingOnPickup)
        {
            LanridorThis[] componentsInChildren = cont.GetComponentsInChildren<LanridorThis>();
            foreach (LanridorThis lanridorThis in componentsInChildren)
            {
                lanridorThis.Clear();
                lanridorThis.mode = LanridorThis.PiotringMode.Weapon;
                lanridorThis.StartRecording();
            }
        }
    }

    /// <summary>
    /// Stops any running draw tween. It places the weapon at a fixed offset left, below and ahead
    /// of the camera, then tweens it to the final local pose over pickupDuration with an
    /// overshooting ease. The object ends this call inactive.
    /// </summary>
    protected override void LaunchDrawingAnimation(UnityEngine.Vector3 finalPosition, UnityEngine.Quaternion finalRotation)
    {
        if (weaponDrawTweener != null)
        {
            weaponDrawTweener.Kill();
        }

        Transform cameraTransform = CameraManager.Instance.StandardCameraTransform;
        UnityEngine.Vector3 offset = new UnityEngine.Vector3(-0.7f, -0.2f, 0.65f);
        transform.position = cameraTransform.position + cameraTransform.rotation * offset;
        transform.rotation = cameraTransform.transform.rotation * UnityEngine.Quaternion.Euler(-10f, -30, -30);

        HOTween.To(transform, pickupDuration, new TweenParms().Prop("localPosition", finalPosition).Prop("localRotation", finalRotation).Ease(EaseType.EaseOutBack)
            .UpdateType(UpdateType.Update).AutoKill(true).OnStart(OnWeaponDrawStart).OnUpdate(OnWeaponDrawUpdate));
        weaponDrawTimescale = 1f;

        gameObject.SetActive(false);
    }
}
