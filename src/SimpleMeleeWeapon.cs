/*
 * Held melee weapon built from an ordered list of shard chunks; chunk 0 is in use and supplies the
 * container poses, crosshair, attack mode and damage mode. Pickup copies range, timing and push
 * values from a SimpleMeleeWeaponPickup and gathers the chunks from the matching shattered child.
 * Update runs a test raycast to highlight targets each frame; Attack either throws or raycasts for
 * real and swings the container through two linear tweens. In Explode mode the swing's tween
 * updates explode the front chunk halfway through, then the next chunk takes over or the weapon
 * leaves the hand.
 */
using System.Linq;
using Holoville.HOTween;
using UnityEngine;

public class SimpleMeleeWeapon : ThrowableItemWeapon
{
    /// <summary>
    /// Tween targets animated by name in the swing tweens and copied onto Container by TweenUpdate;
    /// the rotation is in Euler degrees.
    /// </summary>
    public Vector3 CurrentRotation = Vector3.zero;
    public Vector3 CurrentPosition = Vector3.zero;

    /// <summary>
    /// Filled from the current chunk by SetCurrentChunk; the swing runs from the default pose to
    /// the attack pose and back.
    /// </summary>
    protected Vector3 ContainerDefaultLocalPosition;
    protected Vector3 ContainerDefaultLocalRotation;

    protected Vector3 ContainerAttackLocalPosition;
    protected Vector3 ContainerAttackLocalRotation;

    protected GameObject shatteredInstance;
    protected bool exploded = false;

    protected AudioClip shatterSoundClip;
    protected Material originalShardsMaterial;

    protected ShardsChunk currentChunk;
    /// <summary>
    /// A pending explosion: armed by ExplodeShatterChunkDelayed and counted down only inside
    /// TweenUpdate.
    /// </summary>
    private bool explodeShatterChunk;
    private float timeToExplosion;
    /// <summary>
    /// Set when a chunk with a combined mesh takes over; the next Update hides the first
    /// MeshRenderer found under this object.
    /// </summary>
    private bool forceHideOriginalMesh;
    private Vector3 explosionOrigin = Vector3.zero;

    public int AmmoCount { get; private set; }
    public float AttackRange { get; private set; }
    public float AttackDuration { get; private set; }
    public Vector3 PushDirection { get; private set; }

    /// <summary>
    /// Front-first order: index 0 is the current chunk and explosions remove from the front.
    /// </summary>
    protected System.Collections.Generic.List<ShardsChunk> ShardsChunks = new System.Collections.Generic.List<ShardsChunk>();

    public AudioClip SFXHit;

    public override void Pickup(GunPickup pickup, bool silent = false)
    {
        startRecordingOnPickup = false;
        base.Pickup(pickup, silent);

        SimpleMeleeWeaponPickup simpleMeleeWeaponPickup = pickup as SimpleMeleeWeaponPickup;
        if (simpleMeleeWeaponPickup == null)
        {
            return;
        }

        // The shattered child is found by the pickup's shattered instance name, so both
        // hierarchies must use the same name.
        shatteredInstance = Container.transform.FindChildRecursive((simpleMeleeWeaponPickup.shatteredInstance).name).gameObject;
        AttackRange = simpleMeleeWeaponPickup.attackRange;
        PushDirection = simpleMeleeWeaponPickup.PushDirection;
        AttackDuration = simpleMeleeWeaponPickup.attackDuration;
        attackDelay = simpleMeleeWeaponPickup.attackDelay;
        attackTimeShiftDurationAmount = simpleMeleeWeaponPickup.AttackTimeShiftDurationAmount;

        shatteredInstance.SetActive(true);
        shatteredInstance.GetComponentsInChildren<ShardsChunk>(true, ShardsChunks);
        shatteredInstance.SetActive(false);
        // Must come before the container pose below, which reads values SetCurrentChunk copies
        // from chunk 0; with no chunks they stay zero.
        PrepareShatterChunks(ShardsChunks);

        shatterSoundClip = simpleMeleeWeaponPickup.ShatterSoundPrefab.GetComponent<AudioSource>().clip;
        originalShardsMaterial = shatteredInstance.GetComponent<FracturedObject>().SplitMaterial;

        Container.localRotation = Quaternion.Euler(ContainerDefaultLocalRotation);
        Container.localPosition = ContainerDefaultLocalPosition;

        groundObject.SetActive(false);
    }

    protected virtual void SetCurrentChunk(ShardsChunk shardsChunk)
    {
        currentChunk = shardsChunk;
        ContainerDefaultLocalPosition = currentChunk.ContainerDefaultPosition;
        ContainerDefaultLocalRotation = currentChunk.ContainerDefaultRotationEuler;
        ContainerAttackLocalPosition = currentChunk.ContainerAttackPosition;
        ContainerAttackLocalRotation = currentChunk.ContainerAttackRotationEuler;

        // Throw mode shows the gun crosshair; otherwise Cut damage shows the katana one and any
        // other damage the takedown one.
        if (currentChunk.attackMode == ShardsChunk.AttackMode.Throw)
        {
            Crosshair2D.Instance.SetCrosshairType(CrosshairType.Gun, false);
        }
        else if (currentChunk.damageMode == ShardsChunk.DamageMode.Cut)
        {
            Crosshair2D.Instance.SetCrosshairType(CrosshairType.Katana, false);
        }
        else
        {
            Crosshair2D.Instance.SetCrosshairType(CrosshairType.Takedown, false);
        }

        if (currentChunk.CombinedMesh != null)
        {
            forceHideOriginalMesh = true;
            shatteredInstance.SetActive(true);
            currentChunk.UseChunkAsMeleeWeapon();
        }
    }

    /// <summary>
    /// Skips index 0 because that is the current chunk; returns null when fewer than two chunks
    /// remain.
    /// </summary>
    protected virtual ShardsChunk GetNextChunk()
    {
        if (ShardsChunks.Count > 1)
        {
            return ShardsChunks[1];
        }
        return null;
    }

    protected virtual void PrepareShatterChunks(System.Collections.Generic.List<ShardsChunk> shardsChunks)
    {
        // With an empty list no chunk becomes current, so currentChunk keeps its previous value.
        if (shardsChunks.Count > 0)
        {
            for (int i = 0; i < shardsChunks.Count; i++)
            {
                shardsChunks[i].SetAsMeleeWeapon(fovIndependentMaterial, false);
            }

            SetCurrentChunk(shardsChunks[0]);
        }
    }

    /// <summary>
    /// Only arms the timer; the explosion fires from TweenUpdate once elapsed time reaches half of
    /// AttackDuration, e.g. 0.2 s into a 0.4 s swing.
    /// </summary>
    protected virtual void ExplodeShatterChunkDelayed(Vector3 origin)
    {
        explodeShatterChunk = true;
        timeToExplosion = 0f;
        explosionOrigin = origin;
    }

    protected virtual void ExplodeShatterChunk(Vector3 origin)
    {
        if (!exploded)
        {
            gameObject.GetComponentInChildren<MeshRenderer>().enabled = false;
            shatteredInstance.SetActive(true);
            exploded = true;
        }

        // Needs at least one chunk: the front chunk explodes with the original shard material and
        // is then removed.
        ShardsChunks[0].Explode(origin, originalShardsMaterial);
        AudioManager.Instance.PlayClip(shatterSoundClip, default(Vector3?),
         0.2f, AudioManager.Instance.mixerSfxEnvironment, topVoices: 128);
        ShardsChunks.Remove(ShardsChunks[0]);

        if (ShardsChunks.Count > 0)
        {
            SetCurrentChunk(ShardsChunks[0]);
            currentChunk.UseChunkAsMeleeWeapon();
        }
        else
        {
            // With the last chunk gone the weapon is taken out of the hand.
            HandManager.THIS.RemoveWeapon(true, false);
        }
    }

    protected override void Update()
    {
        base.Update();

        Vector3 hitPoint;
        bool detectTakeDownAttack = false;

        // Test raycast: only highlights a reachable enemy or pickup and deals no damage.
        if (isWeaponReady())
        {
            detectTakeDownAttack = AttackWithRayCast(CameraManager.Instance.GetCrosshairRay(), true, out hitPoint);
        }

        // Priority each frame: takedown target, then Throw mode's gun crosshair, otherwise none,
        // replacing the type set in SetCurrentChunk.
        if (detectTakeDownAttack)
        {
            Crosshair2D.Instance.SetCrosshairType(CrosshairType.Takedown, false);
        }
        else if (currentChunk.attackMode == ShardsChunk.AttackMode.Throw)
        {
            Crosshair2D.Instance.SetCrosshairType(CrosshairType.Gun, false);
        }
        else
        {
            Crosshair2D.Instance.SetCrosshairType(CrosshairType.None, false);
        }

        if (forceHideOriginalMesh)
        {
            gameObject.GetComponentInChildren<MeshRenderer>().enabled = false;
            forceHideOriginalMesh = false;
        }
    }

    public override void Attack(Ray ray, LayerMask mask)
    {
        if (currentChunk.attackMode == ShardsChunk.AttackMode.Throw)
        {
            Throw();
            return;
        }

        Vector3 hitPoint;
        // A miss or an unready weapon does nothing: no swing, sound or timestamp.
        if (isWeaponReady() && AttackWithRayCast(ray, false, out hitPoint))
        {
            var attackTimeShift = TimeControl.GetNewSimplifiedTimeShifter(attackTimeShiftDurationAmount.x, attackTimeShiftDurationAmount.y);

            LaunchAttackAnimation();
            lastAttackTime = Time.time;

            // punch effect & audio
            PlayerActions.ShakeGlowReaction(2.0f, 0.5f);

            AnalProbe.ActionListBuilder.Append("0");

            AudioManager.Instance.PlayClip(SFXHit, default(Vector3?),
                0.2f, AudioManager.Instance.mixerSfxEnvironment, topVoices: 128);

            // The chunk explodes at the point the ray hit, after the delay set in
            // ExplodeShatterChunkDelayed.
            if (currentChunk.attackMode == ShardsChunk.AttackMode.Explode)
            {
                ExplodeShatterChunkDelayed(hitPoint);
            }
        }
    }

    /// <summary>
    /// Casts one ray up to AttackRange against the Enemies, Glass and Pickups layers and checks the
    /// hit in order: living enemy body part, gun pickup on the collider or a parent, then any
    /// Glass-layer collider. With test true it only plays highlight effects; otherwise it attacks,
    /// shatters or breaks.
    /// </summary>
    protected bool AttackWithRayCast(Ray ray, bool test, out Vector3 hitPoint)
    {
        var layerMask = 1 << LayerMask.NameToLayer("Enemies") |
                             1 << LayerMask.NameToLayer("Glass") |
                             1 << LayerMask.NameToLayer("Pickups");
        RaycastHit hitInfo = new RaycastHit(); ;
        Physics.Raycast(ray, out hitInfo, AttackRange, layerMask);
        hitPoint = hitInfo.point;
        if (hitInfo.collider == null)
        {
            return false;
        }

        // When the collider has no body part component, CustomEnemyHead is asked to map it to one.
        var bodyPart = hitInfo.collider.gameObject.GetComponent<BriraroAiBodyPart>();
        if (bodyPart == null)
        {
            bodyPart = CustomEnemyHead.GetBodyPartFromCustomHeadCollider(hitInfo.collider.gameObject);
        }

        // A dead enemy's part is not a target; the hit then falls through to the pickup and glass
        // checks.
        if (bodyPart != null && !bodyPart.GetBody().controller.IsDead)
        {
            if (!test)
            {
                // PushDirection is given in camera space and converted to a world vector here.
                bodyPart.MeleeeAttackReaction(currentChunk.damageMode, Camera.main.transform.TransformVector(PushDirection));
            }
            else
            {
                bodyPart.GetBody().AvailablePickupEffectFadeIn();
            }
            return true;
        }

        var gunPickup = hitInfo.collider.gameObject.GetComponent<GunPickup>();
        if (gunPickup == null)
        {
            gunPickup = hitInfo.collider.gameObject.GetComponentInParent<GunPickup>();
        }

        if (gunPickup != null)
        {
            if (!test)
            {
                gunPickup.Shatter(hitInfo.point);
            }
            else
            {
                gunPickup.AvailablePickupEffectFadeIn();
            }
            return true;
        }

        if (hitInfo.collider.gameObject.layer == LayerMask.NameToLayer("Glass"))
        {
            BreakGlass breakGlassComponent = hitInfo.collider.gameObject.GetComponent<BreakGlass>();
            if (breakGlassComponent && !test)
            {
                breakGlassComponent.Break();
                breakGlassComponent.GetComponent<BreakGlass>().InitRadialScattering(hitInfo.point, PushDirection * 10f);
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Clearing old tweens first keeps an unfinished return swing from fighting the new one; the
    /// swing to the attack pose lasts AttackDuration.
    /// </summary>
    protected override void LaunchAttackAnimation()
    {
        ClearAnimationTweens();
        var tweener = HOTween.To(this, AttackDuration,
            new TweenParms()
                .AutoKill(true)
                .Ease(EaseType.Linear)
                .Delay(0)
                .Prop("CurrentPosition", ContainerAttackLocalPosition)
                .Prop("CurrentRotation", ContainerAttackLocalRotation)
                .OnComplete(SwingReturnAnimation)
                .OnUpdate(TweenUpdate)
            );
        animationTweens.Add(tweener);
    }

    protected virtual void SwingReturnAnimation()
    {
        ClearAnimationTweens();
        // The return takes the rest of attackDelay, e.g. a 1 s delay and a 0.3 s swing leave 0.7
        // s.
        var tweener = HOTween.To(this, attackDelay - AttackDuration,
            new TweenParms()
                .AutoKill(true)
                .Ease(EaseType.Linear)
                .Delay(0)
                .Prop("CurrentPosition", ContainerDefaultLocalPosition)
                .Prop("CurrentRotation", ContainerDefaultLocalRotation)
                .OnUpdate(TweenUpdate)
            );
        animationTweens.Add(tweener);
    }

    protected virtual void TweenUpdate()
    {
        Container.localRotation = Quaternion.Euler(CurrentRotation);
        Container.localPosition = CurrentPosition;

        // Time.deltaTime is summed only while a swing tween updates, so the explosion fires only
        // during a swing.
        if (explodeShatterChunk)
        {
            timeToExplosion += Time.deltaTime;
            if (timeToExplosion >= (AttackDuration * 0.5f))
            {
                ExplodeShatterChunk(explosionOrigin);
                explodeShatterChunk = false;
            }
        }
    }

    public override GameObject GetThrowawayGameObject()
    {
        if (ShardsChunks.Count == 0)
        {
            return null;
        }

        groundObject.SetActive(true);

        SimpleMeleeWeaponPickup simpleMeleeWeaponPickup = groundObject.GetComponent<SimpleMeleeWeaponPickup>();

        // If chunks exploded while held, the ground pickup is brought to the same state: intact
        // mesh hidden, shattered instance shown, and its leading surplus chunks hidden and dropped
        // to match front-first removal; e.g. 4 pickup chunks and 2 held remove the first 2.
        if (simpleMeleeWeaponPickup.ShardsChunks.Count != ShardsChunks.Count)
        {
            simpleMeleeWeaponPickup.GetMeshRenderer().enabled = false;
            simpleMeleeWeaponPickup.shatteredInstance.SetActive(true);
            simpleMeleeWeaponPickup.deactivateShatteredInstance = false;
            int chunksCountToRemove = simpleMeleeWeaponPickup.ShardsChunks.Count - ShardsChunks.Count;

            for (int i = 0; i < chunksCountToRemove; i++)
            {
                simpleMeleeWeaponPickup.ShardsChunks[i].gameObject.SetActive(false);
            }

            simpleMeleeWeaponPickup.ShardsChunks.RemoveRange(0, chunksCountToRemove);

            for (int i = 0; i < simpleMeleeWeaponPickup.ShardsChunks.Count; i++)
            {
                simpleMeleeWeaponPickup.ShardsChunks[i].PrepareToThrow();
            }

            // The pickup will now enable its chunk colliders rather than its own.
            simpleMeleeWeaponPickup.UseChunksColliders = true;
            simpleMeleeWeaponPickup.IsDamaged = true;
        }

        // The thrown item kills only when the current chunk's throw damage mode is Kill.
        simpleMeleeWeaponPickup.isKiller = (currentChunk.thorwDamageMode == ShardsChunk.DamageMode.Kill);
        simpleMeleeWeaponPickup.used = true;
        simpleMeleeWeaponPickup.OwnerID = 0;
        simpleMeleeWeaponPickup.SkipOnWeaponPickupAnimationComplete = true;
        return groundObject;
    }
}
