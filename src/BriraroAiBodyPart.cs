/*
 * Routes hits on one ragdoll limb to the PejAiBody it belongs to. Thrown katanas arrive through
 * trigger events, while bullets and thrown guns arrive as physics collisions, which are stored in
 * OnCollisionEnter and handled on the next FixedUpdate. Depending on what hit, whether the limb is
 * armored and which gameplay modifiers are on, a hit breaks armor, stuns, shatters the limb into
 * chunks, cuts it, or kills the body. Limbs and chunks are pushed with ConstantForce components
 * that are destroyed shortly afterwards. Other code calls the public melee, takedown, katana and
 * stomp reactions on the struck part, and all of these rely on Awake having found the body.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BodyPart = BodyMeshCutter.BodyPart;

/// <summary>
/// Lives on one collider of an enemy ragdoll and turns hits on that part into stun, shatter, cut or
/// kill on the owning BriraroAiBody.
/// </summary>
public class BriraroAiBodyPart : MonoBehaviour
{
    public GameObject KatanaSnap;
    /// <summary>
    /// Cutter for this limb. Its PartId selects the reaction, IsArmored diverts kills into armor
    /// breaking, and Parent gives access to the sibling limbs of the same body.
    /// </summary>
    public BodyPartMeshCutter BodyPartMeshCutter;
    /// <summary>
    /// Head parts always pass the shatter roll on environment impacts during death, count bullet
    /// kills as headshots, and are severed directly by katana cuts.
    /// </summary>
    public bool isHead;
    /// <summary>
    /// When false, bullet hits and melee shatter hits still push the limb and kill the body but
    /// leave the mesh whole.
    /// </summary>
    public bool RemoveBodyPartOnBulletCollision = true;
    [HideInInspector]
    public bool AttachGlassBreaker = true;
    private PejAiBody _body;
    private GameObject enemyGroundImpactParticlesPrefab;
    public bool ForceValid = false;
    public MaterialSwitchEffect MaterialSwitchEffect;
    [HideInInspector]
    public CustomEnemyHead CustomHead;

    // Use this for initialization
    void Awake()
    {
        // Looks on this object first and then on its ancestors. The hit handlers dereference _body
        // without a null check, so one of the two lookups must succeed.
        _body = gameObject.GetComponent<PejAiBody>();
        if (_body == null)
        {
            _body = gameObject.GetComponentInParent<PejAiBody>();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Only colliders carrying KatanaThrow react. Any other object entering the trigger is
        // ignored here.
        KatanaThrow katana = other.gameObject.GetComponent<KatanaThrow>();
        if (katana != null)
        {
            if (!katana.DroppedByEnemy)
            {
                // The 0.1 threshold ignores a katana that is resting on or barely sliding against
                // the limb.
                if (katana.GetVelocity().magnitude > 0.1f)
                {
                    // Push along the flight direction with magnitude 250. The limb receives the
                    // full force, and each shattered chunk receives a 25th of it (magnitude 10).
                    Vector3 force = katana.GetVelocity().normalized * 250f;
                    if (AchievementManager.Instance != null)
                    {
                        // The throw achievement is only credited when the body is still alive,
                        // using the distance from the katana's start position to where it hit.
                        if (!_body.controller.IsDead)
                        {
                            float distance = Vector3.Distance(katana.KatanaPickup.StartPosition, katana.gameObject.transform.position);
                            AchievementManager.Instance.KatanaAchievement.ThrowKill(distance);
                        }
                    }
                    // Torso hits go through the cut reaction, which severs the hips and pushes the
                    // head, and they slow the katana down. Every other limb shatters instead.
                    if (BodyPartMeshCutter.PartId == BodyPart.Torso)
                    {
                        KatanaAttackReaction(katana.GetVelocity().normalized);
                        katana.KatanaPickup.SlowDown();
                    }
                    else
                    {
                        // The returned chunks are pushed one by one so that the pieces fly along
                        // the katana's path.
                        List<GameObject> chunks = BodyPartMeshCutter.RemoveBodyPart(BodyPartMeshCutter.CutMode.Shatter, true, !_body.controller.IsCivilian(), 0f);
                        foreach (GameObject g in chunks)
                        {
                            ConstantForce cforce = g.GetComponent<ConstantForce>();
                            if (cforce == null)
                            {
                                cforce = g.AddComponent<ConstantForce>();
                            }
                            cforce.force = force / 25f;
                            // Destroying the component after one second turns the constant force
                            // into a one-second burst.
                            Destroy(cforce, 1f);
                        }
                    }
                    // Reuses an existing ConstantForce, so a second hit within that second
                    // overwrites the force instead of stacking another component.
                    ConstantForce force1 = gameObject.GetComponent<ConstantForce>();
                    if (force1 == null)
                    {
                        force1 = gameObject.AddComponent<ConstantForce>();
                    }
                    force1.force = force;
                    Destroy(force1, 1f);

                    // Checked before Kill, so the slowdown is only marked for the hit that
                    // actually ends a living body.
                    if (!_body.controller.IsDead)
                    {
                        BralarixRecorder.Current.MarkCurrentFrameForSlowdownEvent(LanridorSlowdownEvent.BulletKill);
                    }
                    _body.Kill(GetComponent<Collider>(), null);
                    _body.ResetVelocities();
                }
            }
        }
    }

    void FixedUpdate()
    {
        // Handling a collision here instead of in OnCollisionEnter runs it in the physics step.
        // Clearing the slot afterwards lets the next collision be stored.
        if (collisionToBeHandled != null)
        {
            HandleCollision(collisionToBeHandled);
            collisionToBeHandled = null;
        }
    }

    /// <summary>
    /// Holds at most one pending collision. While it is set, further collisions in the same step
    /// are not stored for HandleCollision, although the environment check below still runs for
    /// them.
    /// </summary>
    private Collision collisionToBeHandled = null;
    void OnCollisionEnter(Collision col)
    {
        if(collisionToBeHandled == null)
        {
            collisionToBeHandled = col;
        }
        // While the body is being killed, each contact with the Environment layer removes this
        // limb, either by shattering it or with CutMode.None.
        if (_body.beingKilled && col.gameObject.layer == LayerMask.NameToLayer("Environment"))
        {
            // Heads always pass this check. Other limbs pass about 20% of the time, when
            // Random.value exceeds 0.8.
            if (UnityEngine.Random.value > 0.8f || isHead)
            {
                // Torso and shins never shatter on the ground. For example, a falling left shin
                // always takes the CutMode.None branch, while a forearm shatters with the crystal
                // sound only when the roll succeeds.
                if (BodyPartMeshCutter.PartId != BodyPart.Torso
                    && BodyPartMeshCutter.PartId != BodyPart.LeftShin
                    && BodyPartMeshCutter.PartId != BodyPart.RightShin
                    )
                {
                    BodyPartMeshCutter.RemoveBodyPart(BodyPartMeshCutter.CutMode.Shatter, true, false);

                    AudioManager.Instance.PlaySound(AudioManager.AudioClipsGameObjects["Sounds/crystal_crush"], transform.position);
                }
                else
                {
                    BodyPartMeshCutter.RemoveBodyPart(BodyPartMeshCutter.CutMode.None, true, false);
                }
            }
            else
            {
                BodyPartMeshCutter.RemoveBodyPart(BodyPartMeshCutter.CutMode.None, true, false);
            }
        }
    }
    void OnCollisionStay(Collision col)
    {
        // gonna be here just in case we want to watch the collisions
    }

    public void HandleCollision(Collision col)
    {
        // Guards against a collision record whose collider is already gone.
        if(col.collider == null)
        {
            return;
        }

        Bullet bullet = col.gameObject.GetComponent<Bullet>();
        if (bullet != null)
        {
            // With BulletsOnlyStun, a bullet stuns a body that is not yet stunned, or one that was
            // stunned this same frame, so several bullets in one frame all stun. Once the body was
            // stunned in an earlier frame, the bullet falls through to the damage branch.
            if (GameplayModifiers.CURRENT.BulletsOnlyStun && (!_body.controller.IsStunned() || _body.stunnedThisFrame))
            {
                _body.Stun(col.gameObject.GetComponent<Rigidbody>().velocity.normalized);
            }
            else
            {
                // Magnitude 650 along the bullet's preserved velocity. Chunks below receive 1/100
                // of it, i.e. 6.5.
                Vector3 force = bullet.GetPreservedVelocity().normalized * 650f;
                // Armor takes the hit: it breaks, the enemy is stunned, and particles follow the
                // limb. Kill is not called in this case.
                if (BodyPartMeshCutter.IsArmored)
                {
                    // if this body part is armored, break the armor
                    BodyPartMeshCutter.Parent.BreakArmor(BodyPartMeshCutter.PartId);

                    // and stun the enemy
                    if (!_body.controller.IsStunned())
                    {
                        _body.Stun(col.gameObject.GetComponent<Rigidbody>().velocity.normalized);
                    }

                    // and add armor breaking particles
                    Quaternion particlesRot = Quaternion.FromToRotation(Vector3.up, bullet.transform.forward * -1f);
                    GameObject impactParts = StaticParticles.InstantiateParticles(bullet.enemyImpactParticlesPrefab, col.contacts[0].point, particlesRot, this.transform);
                    impactParts.AddComponent<CopyTransform>().Parent = this.gameObject;
                }
                else if (bullet is Rocket)
                {
                    // Vaporize the rest of the body.
                    foreach (BodyPartMeshCutter part in BodyPartMeshCutter.Parent.bodyPartMeshCutters)
                    {
                        part.Parent.ExplosionForce *= 1f;
                        // Each limb of the body, this one included, has an even chance of
                        // shattering. Kill is not called in this branch.
                        if (UnityEngine.Random.value < 0.5f)
                        {
                            part.RemoveBodyPart(BodyPartMeshCutter.CutMode.Shatter, true, true);
                        }
                    }
                }
                else
                {
                    // This branch shatters the limb (if allowed), pushes it, and kills the body.
                    if (RemoveBodyPartOnBulletCollision)
                    {
                        List<GameObject> chunks = BodyPartMeshCutter.RemoveBodyPart(BodyPartMeshCutter.CutMode.Shatter, true, !_body.controller.IsCivilian());
                        foreach(GameObject g in chunks)
                        {
                            ConstantForce cforce = g.GetComponent<ConstantForce>();
                            if (cforce == null)
                            {
                                cforce = g.AddComponent<ConstantForce>();
                            }
                            cforce.force = force / 100f;
                            Destroy(cforce, 1f);
                        }
                    }
                    ConstantForce force1 = gameObject.GetComponent<ConstantForce>();
                    if (force1 == null)
                    {
                        force1 = gameObject.AddComponent<ConstantForce>();
                    }
                    force1.force = force;
                    Destroy(force1, 1f);

                    if (!_body.controller.IsDead)
                    {
                        BralarixRecorder.Current.MarkCurrentFrameForSlowdownEvent(LanridorSlowdownEvent.BulletKill);
                    }
                    _body.Kill(GetComponent<Collider>(), bullet);
                    _body.ResetVelocities();
                    // A head kill also registers commentary and the headshot achievement, after
                    // Kill has run.
                    if (isHead)
                    {
                        CommentaryManager.RegisterAction(CommentedAction.headshot);
                        if (AchievementManager.Instance != null)
                        {
                            AchievementManager.Instance.WeaponAchievement.HeadshotKill();
                        }
                    }
                }
            }

            // Impact particles spawn after every bullet outcome except on civilians. Only the
            // CopyTransform component is destroyed after 0.25 s, so the particles stop following
            // the limb at that point while the particle object itself remains.
            if (bullet.enemyImpactParticlesPrefab != null)
            {
                if (!_body.controller.IsCivilian())
                {
                    Quaternion particlesRot = Quaternion.FromToRotation(Vector3.up, bullet.transform.forward * -1f);
                    CopyTransform parts = StaticParticles.InstantiateParticles(bullet.enemyImpactParticlesPrefab, col.contacts[0].point, particlesRot, this.transform).AddComponent<CopyTransform>();
                    parts.Parent = this.gameObject;
                    GameObject.Destroy(parts, 0.25f);
                }
            }
            // Reached by every bullet hit, whichever branch handled it.
            bullet.DestroyBullet();
        }
        else
        {
            // Any non-bullet collision is treated as a possible thrown gun. The velocity stays
            // zero if there is no gun or it has no Rigidbody, which fails the speed check below.
            GunPickup gun = col.gameObject.GetComponent<GunPickup>();
            var vel = Vector3.zero;
            if (gun != null)
            {
                if(gun.GetComponent<Rigidbody>() != null)
                {
                    vel = gun.GetComponent<Rigidbody>().velocity;
                }
            }

            if (gun != null && vel.magnitude > 0.1f && !_body.controller.IsDead && gun.stunsOnEnemyCollision)
            {
                // CanShatterWithBriraroAiBody decides from the body's transform instance id
                // whether this throw may act on this body. A refusal ends handling with no stun
                // and no shatter.
                if(!gun.CanShatterWithBriraroAiBody(_body.transform.GetInstanceID()))
                {
                    return;
                }
                gun.SetJustThrownByPlayer(false);
                if (!_body.controller.IsDead)
                {
                    // A throw goes beyond a plain stun for civilians, for bodies stunned in an
                    // earlier frame, with KillingThrows, or when the gun is a killer.
                    if (_body.controller.IsCivilian()
                        || (_body.controller.IsStunned() && !_body.stunnedThisFrame)
                        || GameplayModifiers.CURRENT.KillingThrows
                        || gun.isKiller
                        )
                    {
                        // A killer gun hitting armor only breaks the armor and stuns, so the kill
                        // checks below are skipped.
                        if (gun.isKiller && BodyPartMeshCutter.IsArmored)
                        {
                            BodyPartMeshCutter.RemoveBodyPart(BodyPartMeshCutter.CutMode.BreakArmor, true, true);
                            if (!_body.controller.IsStunned())
                            {
                                _body.Stun(col.gameObject.GetComponent<Rigidbody>().velocity.normalized);
                            }
                        }
                        else if (_body.controller.ReduceAndGetStunHitpointCount() < 0
                            || GameplayModifiers.CURRENT.KillingThrows)
                        {
                            // Reached when the stun hitpoint count goes below zero or
                            // KillingThrows is on. The count call is evaluated first, so it runs
                            // even when KillingThrows alone would kill.
                            _body.Kill(GetComponent<Collider>(), null);
                            // Impulse of 100 along the relative velocity of the collision, applied
                            // at the limb's position.
                            GetComponent<Rigidbody>().AddForceAtPosition(col.relativeVelocity.normalized * 100f, transform.position, ForceMode.Impulse);
                        }
                        else if (!_body.stunnedThisFrame)
                        {
                            // Otherwise the gun stuns, using its velocity from before the impact,
                            // with particles skipped when a stun already happened this frame.
                            StaticParticles.InstantiateParticles(_body.stunImpactParticles, transform.position, transform.rotation);
                            _body.Stun(gun.oldVelocity);
                        }
                    }
                    else if (!_body.stunnedThisFrame)
                    {
                        StaticParticles.InstantiateParticles(_body.stunImpactParticles, transform.position, transform.rotation);
                        _body.Stun(gun.oldVelocity);
                    }
                }

                // Shattering follows every hit that passed the checks above, including kills and
                // armor breaks, unless WeaponsDontBreakThrow is on.
                if (gun.shattersOnEnemyHit && !GameplayModifiers.CURRENT.WeaponsDontBreakThrow)
                {
                    gun.Shatter();
                }
            }
        }
    }

    public void TakeDownAttackReaction(Vector3 pushDirection)
    {
        // Kills only when the body is stunned and the returned stun hitpoint count is at most
        // zero, or when KillingTakedown is on. Because of short-circuiting, the count is only
        // queried while the body is stunned. Armored limbs and failed checks fall through to the
        // plain stun at the end.
        if((_body.controller.IsStunned() && _body.controller.ReduceAndGetStunHitpointCount() <= 0) || GameplayModifiers.CURRENT.KillingTakedown)
        {
            if(!BodyPartMeshCutter.IsArmored)
            {
                TutorialManager.CURRENT.SetPlayerKnowledge("takedown", true);
                if (!_body.controller.IsDead)
                {
                    if (AchievementManager.Instance != null)
                    {
                        AchievementManager.Instance.MeleeAchievement.PrimaryKill();
                    }
                }
                _body.Kill();

                BralarixRecorder.Current.MarkCurrentFrameForSlowdownEvent(LanridorSlowdownEvent.MeleeKill, false);

                Debug.DrawRay(_body.head.transform.position, (pushDirection.normalized * 1f), Color.magenta, 10f);

                GameObject toPushObject = gameObject;

                // Chance that this limb shatters: 50% for the head, 25% for shins and forearms, 0%
                // otherwise. For a shin or forearm, the push goes to the first rigidbody of the
                // upper segment of the same limb, e.g. a RightShin hit pushes RightThigh.
                float segHeadP = 0f;
                switch (BodyPartMeshCutter.PartId)
                {
                    case BodyPart.Head:
                        segHeadP = 0.50f;
                        break;
                    case BodyPart.LeftUpperArm:
                    case BodyPart.RightUpperArm:
                    case BodyPart.Torso:
                    case BodyPart.Hips:
                    case BodyPart.LeftThigh:
                    case BodyPart.RightThigh:
                        segHeadP = 0.00f;
                        break;
                    case BodyPart.LeftShin:
                        toPushObject = BodyPartMeshCutter.Parent.GetBodyPart(BodyPart.LeftThigh).RigidBodies[0].gameObject;
                        segHeadP = 0.25f;
                        break;
                    case BodyPart.RightShin:
                        toPushObject = BodyPartMeshCutter.Parent.GetBodyPart(BodyPart.RightThigh).RigidBodies[0].gameObject;
                        segHeadP = 0.25f;
                        break;
                    case BodyPart.LeftForearm:
                        toPushObject = BodyPartMeshCutter.Parent.GetBodyPart(BodyPart.LeftUpperArm).RigidBodies[0].gameObject;
                        segHeadP = 0.25f;
                        break;
                    case BodyPart.RightForearm:
                        toPushObject = BodyPartMeshCutter.Parent.GetBodyPart(BodyPart.RightUpperArm).RigidBodies[0].gameObject;
                        segHeadP = 0.25f;
                        break;
                }

                if (UnityEngine.Random.Range(0f, 1f) < segHeadP)
                {
                    BodyPartMeshCutter.RemoveBodyPart(BodyPartMeshCutter.CutMode.Shatter, true, true);
                }

                ConstantForce force = toPushObject.GetComponent<ConstantForce>();
                if (force == null)
                {
                    force = toPushObject.AddComponent<ConstantForce>();
                }

                // Random direction near forward: x in ±0.15, y in ±0.25, z = 1, normalized.
                // Multiplying by the camera's localToWorldMatrix converts the vector to a Vector4
                // with w = 0, so only rotation and scale apply and the push points away from the
                // camera. pushDirection itself only feeds the debug ray.
                Vector3 vel = new Vector3(UnityEngine.Random.Range(-0.15f, 0.15f), UnityEngine.Random.Range(-0.25f, 0.25f), 1f);
                vel.Normalize();
                vel = CameraManager.Instance.StandardCameraTransform.localToWorldMatrix * vel;

                // 2500 for 0.1 s, a short and strong shove compared with the one-second pushes
                // used for bullets.
                force.force = vel * 2500f;
                Destroy(force, 0.1f);

                GameObject parts = StaticParticles.InstantiateParticles(BodyPartMeshCutter.Parent.Particles, transform.position, transform.rotation, transform);
                parts.AddComponent<CopyTransform>().Parent = gameObject;
                return;
            }
        }

        // Reached when the kill checks fail or the limb is armored. The takedown is still marked
        // as known to the player.
        TutorialManager.CURRENT.SetPlayerKnowledge("takedown", true);
        if (!_body.stunnedThisFrame)
        {
            StaticParticles.InstantiateParticles(_body.stunImpactParticles, transform.position, transform.rotation);
        }
        _body.Stun(pushDirection);
    }

    public void MeleeeAttackReaction(ShardsChunk.DamageMode damageMode, Vector3 pushDirection)
    {
        // Civilians cannot be stunned by melee: a stun hit kills them instead.
        if (_body.controller.IsCivilian())
        {
            if (damageMode == ShardsChunk.DamageMode.Stun)
            {
                damageMode = ShardsChunk.DamageMode.Kill;
            }
        }
        switch (damageMode)
        {
            case ShardsChunk.DamageMode.Kill:
                // Armor converts a kill into an armor break plus a stun (if the body is not
                // stunned already), so the body survives.
                if (BodyPartMeshCutter.IsArmored)
                {
                    BodyPartMeshCutter.RemoveBodyPart(BodyPartMeshCutter.CutMode.BreakArmor, true, true);
                    if (!_body.controller.IsStunned())
                    {
                        _body.Stun(pushDirection);
                        StaticParticles.InstantiateParticles(_body.stunImpactParticles, transform.position, transform.rotation);
                    }
                }
                else
                {
                    if (!_body.controller.IsDead)
                    {
                        if (AchievementManager.Instance != null)
                        {
                            AchievementManager.Instance.MeleeAchievement.PrimaryKill();
                        }
                    }
                    _body.Kill();
                    BralarixRecorder.Current.MarkCurrentFrameForSlowdownEvent(LanridorSlowdownEvent.MeleeKill, false);
                    ConstantForce force = _body.head.gameObject.GetComponent<ConstantForce>();
                    if (force == null)
                    {
                        force = _body.head.gameObject.AddComponent<ConstantForce>();
                    }
                    // The head is pushed forward and down. For example, a push of (1,0,0) becomes
                    // (1,-1,0)/√2 × 2500 ≈ (1768, -1768, 0) for half a second.
                    force.force = (pushDirection.normalized + Vector3.down).normalized * 2500f;
                    Destroy(force, 0.5f);
                }
                break;

            case ShardsChunk.DamageMode.Stun:
                if (!_body.stunnedThisFrame)
                {
                    StaticParticles.InstantiateParticles(_body.stunImpactParticles, transform.position, transform.rotation);
                }
                _body.Stun(pushDirection);
                break;

            case ShardsChunk.DamageMode.Shatter:
                if (BodyPartMeshCutter.IsArmored)
                {
                    BodyPartMeshCutter.RemoveBodyPart(BodyPartMeshCutter.CutMode.BreakArmor, true, true);
                    if (!_body.controller.IsStunned())
                    {
                        _body.Stun(pushDirection);
                        StaticParticles.InstantiateParticles(_body.stunImpactParticles, transform.position, transform.rotation);
                    }
                }
                else
                {
                    // pushDirection is not normalized here, so its length scales the push. Chunks
                    // receive 1/25 of it.
                    Vector3 force = pushDirection * 100f;
                    if (RemoveBodyPartOnBulletCollision)
                    {
                        List<GameObject> chunks = BodyPartMeshCutter.RemoveBodyPart(BodyPartMeshCutter.CutMode.Shatter, true, !_body.controller.IsCivilian());
                        foreach (GameObject g in chunks)
                        {
                            ConstantForce cforce = g.GetComponent<ConstantForce>();
                            if (cforce == null)
                            {
                                cforce = g.AddComponent<ConstantForce>();
                            }
                            cforce.force = force / 25f;
                            Destroy(cforce, 1f);
                        }
                    }
                    StaticParticles.InstantiateParticles(_body.stunImpactParticles, transform.position, transform.rotation);

                    ConstantForce force1 = gameObject.GetComponent<ConstantForce>();
                    if (force1 == null)
                    {
                        force1 = gameObject.AddComponent<ConstantForce>();
                    }
                    force1.force = force;
                    Destroy(force1, 1f);
                    if (!_body.controller.IsDead)
                    {
                        if (AchievementManager.Instance != null)
                        {
                            AchievementManager.Instance.MeleeAchievement.PrimaryKill();
                        }
                    }
                    _body.Kill(GetComponent<Collider>());
                    BralarixRecorder.Current.MarkCurrentFrameForSlowdownEvent(LanridorSlowdownEvent.MeleeKill, false);
                    _body.ResetVelocities();
                }
                break;

            case ShardsChunk.DamageMode.Cut:
                // Cut hits use the same path as katana hits.
                KatanaAttackReaction(pushDirection);
                break;
        }
    }

    public void KatanaAttackReaction(Vector3 pushDirection)
    {
        // A head is severed directly and then spun randomly, with an impulse of 10 along the push.
        if(isHead)
        {
            BodyPartMeshCutter.RemoveBodyPart(BodyPartMeshCutter.CutMode.Cut, true, !_body.controller.IsCivilian());

            Rigidbody rb = gameObject.GetComponent<Rigidbody>();
            rb.AddTorque(UnityEngine.Random.insideUnitSphere * 50f);
            rb.AddForce(pushDirection * 10f, ForceMode.Impulse);
        }
        else
        {
            // Any non-head limb cuts the hips rather than itself, puts the torso into its HDR
            // animation phase, and shoves the head for 0.1 s at magnitude 1000 if it is still
            // attached.
            if(BodyPartMeshCutter.Parent.GetBodyPart(BodyPart.Hips) != null)
            {
                BodyPartMeshCutter.Parent.GetBodyPart(BodyPart.Hips).RemoveBodyPart(BodyPartMeshCutter.CutMode.Cut, true, !_body.controller.IsCivilian());
            }
            BodyPartMeshCutter torso = BodyPartMeshCutter.Parent.GetBodyPart(BodyPart.Torso);
            if (torso != null)
            {
                torso.SetHDRAnimPhase();
            }
            BodyPartMeshCutter head = BodyPartMeshCutter.Parent.GetBodyPart(BodyPart.Head);
            if (head != null && !head.IsCutOff())
            {
                ConstantForce force = _body.head.gameObject.GetComponent<ConstantForce>();
                if (force == null)
                {
                    force = _body.head.gameObject.AddComponent<ConstantForce>();
                }
                force.force = (pushDirection.normalized * 1000f);
                Destroy(force, 0.1f);
            }
        }

        // Both branches end by killing the body and marking a melee slowdown.
        _body.Kill();
        BralarixRecorder.Current.MarkCurrentFrameForSlowdownEvent(LanridorSlowdownEvent.MeleeKill, false);
    }

    public void JumpedOnAttackReaction(Vector3 pushDirection, Bullet bullet = null)
    {
        // Kills without a collider. The bullet, when given, is passed on to Kill. The limb then
        // gets an impulse of 100 along the push at its own position.
        _body.Kill(null, bullet);
        GetComponent<Rigidbody>().AddForceAtPosition(pushDirection.normalized * 100f, transform.position, ForceMode.Impulse);
    }

    public void ExplodeParent()
    {
        _body.Explode();
    }

    public PejAiBody GetBody()
    {
        return _body;
    }
}
