/*
 * Keeps the player's single held weapon as a child of the current hand transform and positions
 * that hand to suit it. Start registers the static instance, finds the "Standard" hand and gives a
 * takedown weapon, and can also spawn the first gun. Pickup and SpawnWeapon instantiate a prefab
 * under GetHand(), set the hand pose and call the weapon's own Pickup. Throw and RemoveWeapon
 * release it, and RemoveWeapon can fall back to a new takedown weapon. While a weapon is held,
 * Update and LateUpdate copy the camera rotation onto handContainer.
 */
using System;
using Assets.Scripts;
using UnityEngine;

[AddComponentMenu("GALLARIX/Player/Hand Manager")]
[RequireComponent(typeof(CharacterController))]
[SHConsoleCommand(Object = "THIS")]
public class HandManager : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so the last instance started wins; Pickup and RemoveWeapon call through it.
    /// </summary>
    public static HandManager THIS;

    public static HandType currentHand;

    /// <summary>
    /// Three slots indexed by currentHand; Start fills only slot 0, with the "Standard" child.
    /// </summary>
    private static Transform[] hands = new Transform[3];

    public Transform handContainer;
    public GameObject takedownWeapon;
    public Weapon weapon;

    public GameObject[] gunList;

    /// <summary>
    /// When set and it returns false, Throw does nothing.
    /// </summary>
    public Func<bool> AdditionalThrowingCheck;

    private void Start()
    {
        THIS = this;
        handContainer = transform.Find("Hands");
        hands[0] = handContainer.Find("Standard");
        weapon = null;
        // Weapon is cleared first so the takedown weapon becomes the held weapon, and it is given
        // with silent set to true.
        GiveTakeDownWeapon(true);
        currentHand = HandType.Standard;
        // Replaces the takedown weapon with gunList[0] only when KatanaOnly is on and
        // WydmuszkaMode is off.
        if (!PlayerActions.CURRENT.WydmuszkaMode && GameplayModifiers.CURRENT.KatanaOnly)
            SpawnWeapon(0);
        prevRotation = handContainer.rotation;
    }

    Quaternion prevRotation = Quaternion.identity;
    public float rotationSpeed = 45f;
    public Vector3 targetRotation = Vector3.zero;

    private void Update()
    {
        // Keys 1 to 9 map to gunList indices 0 to 8; the else-if chain handles at most one key per
        // frame.
        if (MainDebug.isWeaponDebugActive)
        {
            if (Input.GetKeyDown(KeyCode.Alpha1))
                SpawnWeapon(0);
            else if (Input.GetKeyDown(KeyCode.Alpha2))
                SpawnWeapon(1);
            else if (Input.GetKeyDown(KeyCode.Alpha3))
                SpawnWeapon(2);
            else if (Input.GetKeyDown(KeyCode.Alpha4))
                SpawnWeapon(3);
            else if (Input.GetKeyDown(KeyCode.Alpha5))
                SpawnWeapon(4);
            else if (Input.GetKeyDown(KeyCode.Alpha6))
                SpawnWeapon(5);
            else if (Input.GetKeyDown(KeyCode.Alpha7))
                SpawnWeapon(6);
            else if (Input.GetKeyDown(KeyCode.Alpha8))
                SpawnWeapon(7);
            else if (Input.GetKeyDown(KeyCode.Alpha9))
                SpawnWeapon(8);
        }
        UpdateRotation();
    }

    void LateUpdate()
    {
        // Runs again after every Update call, so a camera rotation changed later in the frame is
        // still applied.
        UpdateRotation();
    }

    public static Transform GetHand()
    {
        return hands[(int)currentHand];
    }

    public void Pickup(GunPickup pickup, GameObject weaponPrefab, Transform weaponTransform)
    {
        // A null pickup, as passed by SpawnWeapon, is allowed, but a disabled or inactive one is
        // ignored.
        if (pickup != null && !pickup.isActiveAndEnabled)
            return;
        if (weapon != null)
            weapon.ThrowForced();
        // A new weapon is created only if weapon is null after the forced throw; otherwise the
        // call does nothing more.
        if (weapon == null)
        {
            BralarixRecorder.Current.MarkCurrentFrameForSlowdownEvent(LanridorSlowdownEvent.Pickup);
            GameObject weaponREF = Instantiate(weaponPrefab, Vector3.zero, Quaternion.identity);
            if (weaponREF != null)
            {
                MeshRenderer rend = weaponREF.GetComponentInChildren<MeshRenderer>();
                if ((bool)rend)
                    rend.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;

                weaponREF.transform.name = "Weapon";
                var hand = GetHand();
                // Parenting comes before UpdateRotation and UpdateHandPositionForWeapon, because
                // both read the hand and the weapon.
                weaponREF.transform.parent = hand;
                weapon = weaponREF.GetComponent<Weapon>();
                THIS.UpdateRotation();
                UpdateHandPositionForWeapon();
                bool isTakedown = weapon.GetComponent<TakedownWeapon>() != null;
                weapon.Pickup(pickup, isTakedown);
                Crosshair2D.Instance.StopReloadAnim();
            }
        }
    }

    public void GiveTakeDownWeapon(bool silent = false)
    {
        var weaponREF = Instantiate(takedownWeapon, transform.position, transform.rotation);
        if (weaponREF != null)
        {
            weaponREF.transform.name = "Weapon";
            weaponREF.transform.parent = GetHand();
            weapon = weaponREF.GetComponent<Weapon>();

            UpdateHandPositionForWeapon();
            (weapon as TakedownWeapon).Pickup(null, true, silent);
        }
    }

    [SHConsoleCommand(Alias = "giveWeapon")]
    public void SpawnWeapon(int weapon)
    {
        if(gunList[weapon] != null)
        {
            // Throw runs first so a throwable held weapon is released before the new one is given.
            Throw();
            Pickup(null, gunList[weapon], transform);
        }
    }

    public void Throw()
    {
        if(AdditionalThrowingCheck != null && !AdditionalThrowingCheck())
            return;
        // A takedown weapon is never thrown.
        if (weapon != null && !(weapon is TakedownWeapon))
        {
            TutorialManager.CURRENT.SetPlayerKnowledge("THROWING", true);
            weapon.Throw();
        }
    }

    public void RemoveWeapon(bool giveTakedown = true, bool removeAll = false)
    {
        // Any non-takedown weapon, or any weapon when removeAll is set, is destroyed. A takedown
        // weapon without removeAll is only dereferenced, and its object stays in the scene.
        if (!(weapon is TakedownWeapon) || removeAll)
        {
            DestroyImmediate(weapon.gameObject);
            weapon = null;
            if (giveTakedown)
                THIS.GiveTakeDownWeapon();
        }
        else
            weapon = null;
    }

    private void UpdateHandPositionForWeapon()
    {
        if (weapon != null)
        {
            GetHand().localPosition = weapon.desiredHandPosition;
            if (weapon is TakedownWeapon)
            {
                GetHand().localRotation = Quaternion.identity;
                weapon.transform.localPosition = new Vector3(0f, 0f, 0f);
                weapon.transform.localRotation = Quaternion.identity;
            }
            else
            {
                // Aims at a point ahead of the player along the camera's forward, e.g. 10 units
                // out for a focus distance of 10; the roll (z) is then zeroed.
                GetHand().LookAt(GameObject.FindWithTag("Player").transform.position + CameraManager.Instance.StandardCameraTransform.forward * weapon.desiredLookAtFocusDistance);
                Vector3 euler = GetHand().localRotation.eulerAngles;
                euler.z = 0f;
                GetHand().localRotation = Quaternion.Euler(euler);                
            }
        }
    }

    private void UpdateRotation()
    {
        // Unity object truthiness: false when null or destroyed.
        if (weapon)
        {
            Quaternion rotation = CameraManager.Instance.StandardCameraTransform.rotation;
            handContainer.rotation = rotation;
        }
    }

    public void TurnWeaponVisibility(bool turnOn)
    {
        if (weapon != null && weapon.GetComponentInChildren<Renderer>() != null)
        {
            foreach (var renderer in weapon.GetComponentsInChildren<Renderer>())
            {
                renderer.enabled = turnOn;
            }
        }
    }
}
