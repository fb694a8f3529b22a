/*
 * Drives the bare-hand melee weapon. While the player is alive and has not won, each frame runs a
 * trial pass of the same raycast routine that real attacks use, so the crosshair and hand pose
 * show what a click would do. AttackWithRayCast sorts every ray hit by distance and tries target
 * kinds in a fixed priority. It stops at the first match and stores its kind in objectInFront.
 * With trialCheck true the helpers only highlight; with it false they act, start time shifts and
 * set the attack time that gates isWeaponReady. Ultra mode skips this chain and sends hits to
 * GlitchUltraPower instead.
 */
using Assets;
using Assets.Scripts;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Utilities.CameraEffects;

public class TakedownWeapon : MeleeWeapon
{
    [Header("TakedownWeapon")]
    public LayerMask takedownAttackMask;

    public LayerMask attackMask;

    public float pickupDistance = 1.5f;

    private bool justAttacked;

    /// <summary>
    /// Kind of target the last AttackWithRayCast found. Update maps it to a crosshair type and hand
    /// state. UltraAttack sets it to Null, which falls into the default branch of Update's switch.
    /// </summary>
    private ObjectInFrontOfPlayerType objectInFront = ObjectInFrontOfPlayerType.None;

    /// <summary>
    /// Each of these three pairs is passed as (x, y) to TimeControl.GetNewSimplifiedTimeShifter: on
    /// a missed attack, on a pickup that succeeds, and on a pickup that fails.
    /// </summary>
    public Vector2 failedAttackTimeShiftDurationAmount;

    public Vector2 pickupTimeShiftDurationAmount;

    public Vector2 failedPickupTimeShiftDurationAmount;

    /// <summary>
    /// Set to true at the start of each Update; PlayNeckcrackSound clears it on its first call in
    /// that frame.
    /// </summary>
    private bool onceperframe = true;

    public GameObject SFXKill;

    public PlayerHand PlayerHand;
    
    private GlitchUltraPower GlitchUltraPower;

    /// <summary>
    /// The Hoverer that PickupGameObject last lit, kept so its highlight can be turned off when the
    /// target changes or nothing is found.
    /// </summary>
    private Hoverer hoverObject;

    protected override void Start()
    {
        // The single GlitchUltraPower instance; UltraAttack updates it with each ultra-mode hit.
        GlitchUltraPower = new GlitchUltraPower(CameraEffectsManager.Instance["Dummy. Please ignore"], PlayerHand, 0.25f, 5f);
    }

    protected override void Update()
    {
        base.Update();
        onceperframe = true;
        if (!(PlayerActions.CURRENT.IsDead() || PlayerActions.CURRENT.state == PlayerState.LevelWin))
        {
            // Trial pass: objectInFront is refreshed and targets are highlighted, but nothing is
            // attacked, picked up or time-shifted.
            AttackWithRayCast(CameraManager.Instance.GetCrosshairRay(), true);
            PlayerHand.State hs = PlayerHand.State.Idle;
            CrosshairType type = Crosshair2D.Instance.GetCurrentType();
            // With nothing in reach, the hand crosshair and hover pose show. An enemy, pickup,
            // button or breakable shows the takedown crosshair with the hand left Idle. Any other
            // kind, such as InteractiveObject or the Null set in ultra mode, hides the crosshair.
            switch (objectInFront)
            {
                case ObjectInFrontOfPlayerType.None:
                    type = CrosshairType.Hand;
                    hs = PlayerHand.State.Hover;
                    break;
                case ObjectInFrontOfPlayerType.Enemy:
                case ObjectInFrontOfPlayerType.Pickup:
                case ObjectInFrontOfPlayerType.Button:
                case ObjectInFrontOfPlayerType.Breakable:
                    type = CrosshairType.Takedown;
                    break;
                default:
                    type = CrosshairType.None;
                    hs = PlayerHand.State.Idle;
                    break;
            }
            PlayerHand.HandState = hs;
            // While the hand is grabbing, the crosshair keeps its current type; the hand state
            // above is still applied.
            if (!PlayerHand.IsGrabbing)
            {
                Crosshair2D.Instance.SetCrosshairType(type, false);
            }
        }
    }
    public override bool isWeaponReady()
    {
        // Ready when the weapon is not thrown and more than attackDelay seconds have passed since
        // lastAttackTime. CountAttackAsValid sets that time on a successful hit. Example:
        // attackDelay 0.5 and a valid hit at 10.0 make the weapon ready just after 10.5.
        return (state != Weapon.WeaponState.Thrown && Time.time - attackDelay > lastAttackTime);
    }

    public override void Attack(Ray ray, LayerMask mask)
    {
        if (isWeaponReady())
        {
            // The base melee attack runs first, then the real (non-trial) raycast pass resolves
            // the actual target.
            base.Attack(ray, mask);
            AttackWithRayCast(ray, false);
        }
    }

    private void CountAttackAsValid()
    {
        lastAttackTime = Time.time;
    }

    private void UltraAttack(Ray ray)
    {
        // The ray reaches 100 units against attackMask, or only the Enemies layer while the power
        // is hovering. Hits go nearest first, each passed to GlitchUltraPower.Update with its
        // object and point. The first Environment or Default hit ends the walk with an Update that
        // has no target, so hits behind it are ignored.
        if (PlayerActions.CURRENT.ULTRA)
        {
            int i = 0;
            LayerMask damageHoverMaskT = attackMask;
            if (GlitchUltraPower.HoverMode) damageHoverMaskT = LayerMask.GetMask("Enemies");
            RaycastHit[] hits = Physics.RaycastAll(ray, 100f, damageHoverMaskT);
            // RaycastAll does not return hits in distance order, so they are sorted nearest first.
            Array.Sort(hits, delegate (RaycastHit h1, RaycastHit h2)
            {
                return h1.distance.CompareTo(h2.distance);
            });
            i = 0;
            while (i < hits.Length)
            {
                if (hits[i].collider.gameObject.layer == LayerMask.NameToLayer("Environment") || hits[i].collider.gameObject.layer == LayerMask.NameToLayer("Default"))
                {
                    GlitchUltraPower.Update(Time.unscaledDeltaTime);
                    break;
                }
                GlitchUltraPower.Update(Time.unscaledDeltaTime, hits[i].collider.gameObject, hits[i].point);
                i++;
            }
            // Null matches no case in Update's switch, so the crosshair is hidden while ultra mode
            // is on.
            objectInFront = ObjectInFrontOfPlayerType.Null;
        }
    }

    private void AttackWithRayCast(Ray ray, bool trialCheck)
    {
        if (!trialCheck)
        {
            // Only real attacks call SolidifyRigidbodies, with the attack range.
            SolidifyRigidbodies(attackingPlaneRange);
        }

        UltraAttack(ray);

        // In ultra mode the takedown and pickup chain below never runs, so objectInFront stays
        // Null.
        if (PlayerActions.CURRENT.ULTRA) return;
        
        int i = 0;
        // One unfiltered cast out to the longer of the two ranges serves every pass below; each
        // pass applies its own distance limit. Example: pickupDistance 1.5 and attackingPlaneRange
        // 2 cast 2 units, so a hit at 1.8 can be attacked but not picked up.
        RaycastHit[] hits = Physics.RaycastAll(ray, Mathf.Max(pickupDistance, attackingPlaneRange));
        Array.Sort(hits, delegate(RaycastHit h1, RaycastHit h2)
        {
            return h1.distance.CompareTo(h2.distance);
        });
        i = 0;
        // Pass 1 takes the nearest hit within attack range that AttackGameObject recognises. A hit
        // that returns None, such as an enemy weapon, falls through to farther hits.
        while (i < hits.Length)
        {
            if (hits[i].distance < attackingPlaneRange)
            {
                objectInFront = AttackGameObject(hits[i].collider.gameObject, hits[i].point, base.gameObject, trialCheck);
                if (objectInFront != ObjectInFrontOfPlayerType.None)
                {
                    if (!trialCheck)
                    {
                        // A successful real attack starts the attack time shift and the cooldown,
                        // then ends the routine.
                        TimeControl.GetNewSimplifiedTimeShifter(attackTimeShiftDurationAmount.x, attackTimeShiftDurationAmount.y);
                        CountAttackAsValid();
                    }
                    return;
                }
            }
            i++;
        }
        i = 0;
        // Pass 2 looks for pickups that are not yet used, found on the collider or its parents.
        // These outrank the broad colliders and body takedowns in pass 3.
        while (i < hits.Length)
        {
            if (hits[i].distance < pickupDistance)
            {
                objectInFront = PickupGameObject(hits[i].collider.gameObject, false, trialCheck);
                if (objectInFront != 0)
                {
                    return;
                }
            }
            i++;
        }
        i = 0;
        // Pass 3 tests each hit, nearest first, both as a broad pickup collider within pickup
        // range and as a living enemy body within attack range. Whichever comes first along the
        // ray wins.
        while (i < hits.Length)
        {
            if (hits[i].distance < pickupDistance)
            {
                objectInFront = PickupGameObjectBroad(hits[i].collider.gameObject, false, trialCheck);
                if (objectInFront != 0)
                {
                    return;
                }
            }
            if (hits[i].distance < attackingPlaneRange)
            {
                objectInFront = AttackGameObjectBroad(hits[i].collider.gameObject, hits[i].point, base.gameObject, trialCheck);
                if (objectInFront != ObjectInFrontOfPlayerType.None)
                {
                    if (!trialCheck)
                    {
                        TimeControl.GetNewSimplifiedTimeShifter(attackTimeShiftDurationAmount.x, attackTimeShiftDurationAmount.y);
                        CountAttackAsValid();
                    }
                    return;
                }
            }
            i++;
        }
        i = 0;
        // Passes 4 and 5 repeat the two pickup searches for pickups already marked used. Fresh
        // pickups anywhere on the ray therefore take priority.
        while (i < hits.Length)
        {
            if (hits[i].distance < pickupDistance)
            {
                objectInFront = PickupGameObject(hits[i].collider.gameObject, true, trialCheck);
                if (objectInFront != 0)
                {
                    return;
                }
            }
            i++;
        }
        i = 0;
        while (i < hits.Length)
        {
            if (hits[i].distance < pickupDistance)
            {
                objectInFront = PickupGameObjectBroad(hits[i].collider.gameObject, true, trialCheck);
                if (objectInFront != 0)
                {
                    return;
                }
            }
            i++;
        }
        // Nothing matched: the highlight is removed and objectInFront becomes None. A real attack
        // gets the failed-attack time shift and does not start the cooldown.
        if (hoverObject != null)
        {
            hoverObject.Hover(false);
            hoverObject = null;
        }
        objectInFront = ObjectInFrontOfPlayerType.None;
        if (!trialCheck)
        {
            TimeControl.GetNewSimplifiedTimeShifter(failedAttackTimeShiftDurationAmount.x, failedAttackTimeShiftDurationAmount.y);
        }
    }

    protected override void Awake()
    {
        base.Awake();
        if (Crosshair2D.Instance != null)
        {
            Crosshair2D.Instance.SetCrosshairType(CrosshairType.None, false);
        }
    }

    /// <summary>
    /// silent is passed to the base pickup; silent2 separately stops the hand throw.
    /// </summary>
    public virtual void Pickup(GunPickup pickup, bool silent = false, bool silent2 = false)
    {
        base.Pickup(pickup, silent);
        if (!silent2) PlayerHand.Throw();
    }

    /// <summary>
    /// Looks for a GunPickup on the hit object or its parents; a GunPickupCollider hit is left to
    /// PickupGameObjectBroad. A pickup matches when its used flag equals pickupUsed and, unless
    /// pickupJustThrown is true, it was not just thrown by the player. A match is lit even if a
    /// gameplay modifier then forbids it and None is returned. Otherwise a real pass takes it and a
    /// trial pass fades in its availability effect.
    /// </summary>
    private ObjectInFrontOfPlayerType PickupGameObject(GameObject g, bool pickupUsed, bool trialCheck, bool pickupJustThrown = false)
    {
        GunPickup gunPickup = g.GetComponent<GunPickup>();
        if (g.GetComponent<GunPickupCollider>() != null)
        {
            return ObjectInFrontOfPlayerType.None;
        }
        if (gunPickup == null)
        {
            gunPickup = g.GetComponentInParent<GunPickup>();
        }
        if (gunPickup != null && gunPickup.used == pickupUsed && (gunPickup.JustThrownByPlayer() == pickupJustThrown || pickupJustThrown))
        {
            Hoverer component = gunPickup.GetComponentInChildren<Hoverer>();
            if (component != null)
            {
                component.Hover(true);
                // When a different Hoverer takes over, the previously lit one is switched off.
                if (hoverObject != null && component != hoverObject)
                {
                    hoverObject.Hover(false);
                }
                hoverObject = component;
            }
            else if (hoverObject != null)
            {
                hoverObject.Hover(false);
                hoverObject = null;
            }
            // Same four modifier rules as PickupGameObjectBroad and PickupGun, so a forbidden
            // pickup never reports Pickup.
            if (GameplayModifiers.CURRENT.NoWeaponPickup)
            {
                return ObjectInFrontOfPlayerType.None;
            }
            if (GameplayModifiers.CURRENT.NoGunPickup && gunPickup.IsGun)
            {
                return ObjectInFrontOfPlayerType.None;
            }
            if (GameplayModifiers.CURRENT.KatanaOnly && !gunPickup.IsKatana)
            {
                return ObjectInFrontOfPlayerType.None;
            }
            if (GameplayModifiers.CURRENT.OnlyGunPickup && !gunPickup.IsGun)
            {
                return ObjectInFrontOfPlayerType.None;
            }
            
            if (!trialCheck)
            {
                PickupGun(gunPickup);
            }
            else
            {
                gunPickup.AvailablePickupEffectFadeIn();
            }
            return ObjectInFrontOfPlayerType.Pickup;
        }
        return ObjectInFrontOfPlayerType.None;
    }

    /// <summary>
    /// Handles hits on a GunPickupCollider, reaching the pickup through its pickupScript. The used
    /// and just-thrown matching and the modifier rules match PickupGameObject, but no Hoverer
    /// highlight is changed.
    /// </summary>
    private ObjectInFrontOfPlayerType PickupGameObjectBroad(GameObject g, bool pickupUsed, bool trialCheck, bool pickupJustThrown = false)
    {
        if (g.GetComponent<GunPickupCollider>() && g.GetComponent<GunPickupCollider>().pickupScript.used == pickupUsed && (g.GetComponent<GunPickupCollider>().pickupScript.JustThrownByPlayer() == pickupJustThrown || pickupJustThrown))
        {
            GunPickup gunPickup = g.GetComponent<GunPickupCollider>().pickupScript;
            if (GameplayModifiers.CURRENT.NoWeaponPickup)
            {
                return ObjectInFrontOfPlayerType.None;
            }
            if (GameplayModifiers.CURRENT.NoGunPickup && gunPickup.IsGun)
            {
                return ObjectInFrontOfPlayerType.None;
            }
            if (GameplayModifiers.CURRENT.OnlyGunPickup && !gunPickup.IsGun)
            {
                return ObjectInFrontOfPlayerType.None;
            }
            if (GameplayModifiers.CURRENT.KatanaOnly && !gunPickup.IsKatana)
            {
                return ObjectInFrontOfPlayerType.None;
            }
            if (!trialCheck)
            {
                PickupGun(g.GetComponent<GunPickupCollider>().pickupScript);
            }
            else
            {
                g.GetComponent<GunPickupCollider>().pickupScript.AvailablePickupEffectFadeIn();
            }
            return ObjectInFrontOfPlayerType.Pickup;
        }
        return ObjectInFrontOfPlayerType.None;
    }

    /// <summary>
    /// A pickup forbidden by a modifier is shattered instead of taken. An active pickup whose own
    /// Pickup call succeeds gives the success time shift and re-seats this weapon in the hand. A
    /// disabled pickup, whose Pickup is then not called, or a failed Pickup gives the failed-pickup
    /// time shift.
    /// </summary>
    private void PickupGun(GunPickup p)
    {
        if (GameplayModifiers.CURRENT.NoWeaponPickup)
        {
            p.Shatter();
        }
        else if (GameplayModifiers.CURRENT.NoGunPickup && p.IsGun)
        {
            p.Shatter();
        }
        else if (GameplayModifiers.CURRENT.OnlyGunPickup && !p.IsGun)
        {
            p.Shatter();
        }
        else if (GameplayModifiers.CURRENT.KatanaOnly && !p.IsKatana)
        {
            p.Shatter();
        }
        else if (p.isActiveAndEnabled && p.Pickup())
        {
            TimeControl.GetNewSimplifiedTimeShifter(pickupTimeShiftDurationAmount.x, pickupTimeShiftDurationAmount.y);
            CorrectTakedownWeaponPositionAfterPickup();
        }
        else
        {
            TimeControl.GetNewSimplifiedTimeShifter(failedPickupTimeShiftDurationAmount.x, failedPickupTimeShiftDurationAmount.y);
        }
    }

    /// <summary>
    /// Moves up to the grandparent so desiredHandPosition and an identity rotation are applied in
    /// that space. It then re-parents to the current hand; SetParent keeps the world pose, so that
    /// placement carries over.
    /// </summary>
    private void CorrectTakedownWeaponPositionAfterPickup()
    {
        base.transform.SetParent(base.transform.parent.parent);
        base.transform.localPosition = desiredHandPosition;
        base.transform.localRotation = UnityEngine.Quaternion.identity;
        base.transform.SetParent(HandManager.GetHand());
    }

    /// <summary>
    /// Takedown for a hit on a whole PejAiBody whose controller exists and is alive, when takedowns
    /// are allowed. The real pass reacts through the first BriraroAiBodyPart in its children, snaps
    /// the camera and punches; the trial pass fades in the body's availability effect.
    /// </summary>
    private ObjectInFrontOfPlayerType AttackGameObjectBroad(GameObject g, Vector3 point, GameObject planeGameObject, bool trialCheck)
    {
        if (g.GetComponent<PejAiBody>() && g.GetComponent<PejAiBody>().controller != null && !g.GetComponent<PejAiBody>().controller.IsDead && !GameplayModifiers.CURRENT.NoTakedowns)
        {
            if (!trialCheck)
            {
                AnalProbe.ActionListBuilder.Append("h");
                PlayerActions.ShakeGlowReaction(5f);
                g.GetComponentInChildren<BriraroAiBodyPart>().TakeDownAttackReaction(GetPushDirection());
                PickupGunFromBodyPart(g.GetComponentInChildren<BriraroAiBodyPart>());
                DampedCameraFollower.Snap();
                PlayNeckcrackSound();
                PlayerHand.Punch();
            }
            else
            {
                g.GetComponent<PejAiBody>().AvailablePickupEffectFadeIn();
            }
            return ObjectInFrontOfPlayerType.Enemy;
        }
        return ObjectInFrontOfPlayerType.None;
    }
    
    /// <summary>
    /// Applies destructive effects to whatever the hit object carries. Glass breaks and scatters,
    /// and a living enemy body explodes and can teleport the player to it. A bullet is sliced, and
    /// a gun pickup on the object or its direct parent shatters. Several can apply to one object;
    /// trialCheck is not read and None is returned.
    /// </summary>
    private ObjectInFrontOfPlayerType AnihiKurwaLate(GameObject g, Vector3 point, bool trialCheck, bool doTeleport = true)
    {
        if (g.GetComponent<BreakGlass>() != null)
        {
            g.GetComponent<BreakGlass>().Break();
            g.GetComponent<BreakGlass>().InitRadialScattering(point, GetPushDirection().normalized * 20f);
            PlayerActions.ShakeGlowReaction(0.1f);
        }
        if (g.GetComponent<BriraroAiBodyPart>())
        {
            BriraroAiBodyPart component = g.GetComponent<BriraroAiBodyPart>();
            // Explodes unless a controller exists and reports dead, so a body with no controller
            // still explodes.
            if (!(component.GetBody().controller && component.GetBody().controller.IsDead))
            {
                PlayerActions.ShakeGlowReaction(1f);
                component.GetBody().Explode();
                if (doTeleport)
                {
                    PlayerActions.TeleportNoRotation(component.GetBody().transform.position, 1.5f);
                }
                TimeControl.GetNewSimplifiedTimeShifter(0.5f, 1f);
            }
        }
        Bullet bullet = g.GetComponent<Bullet>();
        if (bullet != null)
        {
            bullet.SliceInHalf(Vector3.up, 0f, true);
            PlayerActions.ShakeGlowReaction(0.5f);
            TimeControl.GetNewSimplifiedTimeShifter(0.1f, 0.4f);
        }
        GunPickup gunPickup = g.GetComponent<GunPickup>();
        if (gunPickup == null && g.transform.parent != null)
        {
            gunPickup = g.transform.parent.GetComponent<GunPickup>();
        }
        if (gunPickup != null)
        {
            PlayerActions.ShakeGlowReaction(0.5f);
            gunPickup.Shatter();
            TimeControl.GetNewSimplifiedTimeShifter(0.1f, 0.4f);
        }
        return ObjectInFrontOfPlayerType.None;
    }

    /// <summary>
    /// Checks the hit in fixed order and acts on the first match: glass, an enemy weapon, a living
    /// enemy body part (direct or through a custom head collider), a garbageButton, then an
    /// enabled, unused InteractiveObject. NoTakedowns blocks only the first three. An enemy weapon
    /// is knocked back on a real pass but returns None, so the search goes on past it.
    /// </summary>
    private ObjectInFrontOfPlayerType AttackGameObject(GameObject g, Vector3 point, GameObject planeGameObject, bool trialCheck)
    {
        if (g.GetComponent<BreakGlass>() && !GameplayModifiers.CURRENT.NoTakedowns)
        {
            if (!trialCheck)
            {
                g.GetComponent<BreakGlass>().Break();
                g.GetComponent<BreakGlass>().InitRadialScattering(point, GetPushDirection().normalized * 20f);
                PlayerActions.ShakeGlowReaction(5f);
                PlayerHand.Punch();
            }
            return ObjectInFrontOfPlayerType.Breakable;
        }
        if (g.GetComponent<PejAiWeapon>() && !GameplayModifiers.CURRENT.NoTakedowns)
        {
            if (!trialCheck)
            {
                PlayerActions.ShakeGlowReaction(5f);
                g.GetComponent<PejAiWeapon>().TakeDownReaction(GetPushDirection());
            }
            return ObjectInFrontOfPlayerType.None;
        }
        BriraroAiBodyPart pejAiBodyPart = g.GetComponent<BriraroAiBodyPart>();
        if (pejAiBodyPart == null)
        {
            pejAiBodyPart = CustomEnemyHead.GetBodyPartFromCustomHeadCollider(g);
        }
        // A body part whose body has no controller, or a dead one, or any part while NoTakedowns
        // is set, falls through to the button and interactive checks.
        if (pejAiBodyPart != null && (pejAiBodyPart.GetBody().controller != null && !pejAiBodyPart.GetBody().controller.IsDead))
        {
            if (!GameplayModifiers.CURRENT.NoTakedowns)
            {
                if (!trialCheck)
                {
                    PlayerActions.ShakeGlowReaction(5f);
                    AnalProbe.ActionListBuilder.Append("h");
                    pejAiBodyPart.TakeDownAttackReaction(GetPushDirection());
                    DampedCameraFollower.Snap();
                    PickupGunFromBodyPart(pejAiBodyPart);
                    PlayNeckcrackSound();
                    PlayerHand.Punch();
                }
                else
                {
                    pejAiBodyPart.GetBody().AvailablePickupEffectFadeIn();
                }
                return ObjectInFrontOfPlayerType.Enemy;
            }
        }
        if (g.GetComponent<garbageButton>())
        {
            if (!trialCheck)
            {
                g.GetComponent<garbageButton>().activateButton();
            }
            return ObjectInFrontOfPlayerType.Button;
        }
        if (g.GetComponent<InteractiveObject>() != null && g.GetComponent<InteractiveObject>().enabled && !g.GetComponent<InteractiveObject>().Used)
        {
            // A trial pass only focuses the object and a real pass activates it; Update shows no
            // crosshair for this kind.
            if (trialCheck)
            {
                g.GetComponent<InteractiveObject>().SetFocus();
            }
            else
            {
                g.GetComponent<InteractiveObject>().Activate();
            }
            return ObjectInFrontOfPlayerType.InteractiveObject;
        }
        return ObjectInFrontOfPlayerType.None;
    }

    private void PickupGunFromBodyPart(BriraroAiBodyPart p)
    {
    }

    /// <summary>
    /// The player's forward, tilted up by 0.2 of its up vector and normalized. Example: forward
    /// (0,0,1) and up (0,1,0) give about (0, 0.196, 0.981). The Player-tagged object is looked up
    /// on each call.
    /// </summary>
    public override Vector3 GetPushDirection()
    {
        GameObject gameObject = GameObject.FindWithTag("Player");
        return (gameObject.transform.forward + gameObject.transform.up * 0.2f).normalized;
    }

    private void PlayNeckcrackSound()
    {
        if (onceperframe)
        {
            onceperframe = false;
        }
    }

    /// <summary>
    /// No projectile is thrown: the hand plays its grab and HandManager removes this weapon.
    /// </summary>
    public override void Throw()
    {
        PlayerHand.Grab();
        HandManager.THIS.RemoveWeapon(true, false);
    }

    /// <summary>
    /// Overridden with an empty body, so no draw animation runs for this weapon.
    /// </summary>
    protected override void LaunchDrawingAnimation(Vector3 finalPosition, Quaternion finalRotation)
    {
    }
}
