/*
 * Drives a first-person katana. Each frame it points the weapon container at the child of an
 * animated helper transform and runs a probe cast that only highlights what is in reach. A real
 * attack runs the same cast destructively: it slices bullets, shatters pickups and shatterable
 * objects, breaks glass and makes enemy body parts react. Start builds the helper pair (dummy with
 * child subdummy) under the weapon's grandparent, and the swing tweens move that dummy so the
 * container follows its arc. LaunchAttackAnimation hands over to SwingReturnAnimation through a
 * tween completion callback, and delayed invokes switch the trail on and off. Throwing the katana
 * spawns a launched pickup and destroys the helper dummy.
 */
using System;
using System.Linq;
using UnityEngine;
using ExtensionMethods;
using Holoville.HOTween;
using Assets.Scripts.Utilities;

public class Katana : MeleeWeapon
{
    /// <summary>
    /// Helper pivot that the swing tweens rotate; its child subdummy, 5 units along the dummy's
    /// local z, is the point the container looks at every frame.
    /// </summary>
    private Transform dummy;
    private Transform subdummy;
    private bool isCutting = false;
    /// <summary>
    /// Resting rotation of the dummy, equal to the angles set in Start; SwingReturnAnimation tweens
    /// back to it.
    /// </summary>
    private Quaternion defaultDummyRotation;


    [Header("Katana")]
    public AudioClip[] swingSounds;
    /// <summary>
    /// Cleared at the start of every cast and set after the first living body part takes a real
    /// hit, so one cast reacts to at most one enemy body part even if the ray passes through
    /// several.
    /// </summary>
    private bool ignoreBodyParts = false;

    public Transform TrailSocket;
    public GameObject SwingTrailPrefab;
    private TrailController currentTrailController;

    protected override void Awake()
    {
        base.Awake();

        Crosshair2D.Instance.SetCrosshairType(CrosshairType.Katana);

        // Runs after base.Awake, so this value replaces the MeleeWeapon default of 10.
        force = 5.0f;
    }

    protected override void Start()
    {
        dummy = (new GameObject()).transform;
        GameObject obj = new GameObject();
        obj.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        subdummy = obj.transform;
        subdummy.parent = dummy;

        dummy.name = "KatanaAnimationDummy";

        subdummy.gameObject.layer = LayerMask.NameToLayer("Weapon");

        // Throws if the weapon has no parent or grandparent when Start runs. The dummy is not a
        // child of the weapon, so SpawnThrowawayAdditional has to destroy it explicitly.
        dummy.parent = this.transform.parent.parent;
        dummy.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        dummy.localRotation = Quaternion.Euler(281.0f, 18.0f, -4.0f);

        subdummy.localPosition = new Vector3(0.0f, 0.0f, 5.0f);

        defaultDummyRotation = Quaternion.Euler(281.0f, 18.0f, -4.0f);

        // Replaces any inspector-assigned clips with a single cached clip, so the random pick in
        // Attack always lands on index 0.
        swingSounds = new AudioClip[1];
        swingSounds[0] = AudioManager.AudioClips["Sounds/Source/R_katana_whoosh"];
    }

    protected override void Update()
    {
        //Look at the target and stabilize
        Container.transform.LookAt(subdummy.position);
        // LookAt aims the container's z axis at the subdummy, then the -90 degree roll and the
        // fixed local z of -30 degrees keep the blade's roll constant while pitch and yaw follow
        // the swinging dummy.
        Container.transform.localRotation *= Quaternion.Euler(0.0f, 0.0f, -90.0f);
        Vector3 localAngles = Container.localRotation.eulerAngles;
        localAngles.z = -30.0f;
        Container.transform.localRotation = Quaternion.Euler(localAngles);

        base.Update();

	    // Probe pass every frame after the base update: pickups, bullets and living body parts in
	    // reach get their highlight, but nothing is cut.
	    AttackWithCapsuleCast(true);
    }

    public override void Attack(Ray ray, LayerMask mask)
    {
        if (this.state == WeaponState.Thrown || !isWeaponReady())
            return;
        
        AnalProbe.ActionListBuilder.Append ("1");

        SolidifyRigidbodies(attackingPlaneRange);
        // The destructive cast runs on every accepted Attack call; only the animation, shake and
        // time shift below are gated by reAttackTimer.
        AttackWithCapsuleCast();

        // Sound, trail and base.Attack further down run whether or not this block does.
        if(reAttackTimer <= 0)
        {
            lastAttackTime = Time.time;
            LaunchAttackAnimation();
            PlayerActions.ShakeGlowReaction(2.0f, 0.5f);
            TimeControl.GetNewSimplifiedTimeShifter(attackTimeShiftDurationAmount.x, attackTimeShiftDurationAmount.y);
        }

        // Random.Range with ints excludes the upper bound, so this picks an index from 0 to Length
        // - 1; an empty array would throw.
        AudioManager.Instance.PlayClip(swingSounds[UnityEngine.Random . Range(0, swingSounds.Length)], null, 1.0f, AudioManager.Instance.mixerSfxEnvironment, 128);

        PoolerScript.Instance.GetObject(SwingTrailPrefab);

        if (currentTrailController != null)
            currentTrailController.Parent = null;

        base.Attack(ray, mask);
    }

    void AttackWithCapsuleCast(bool test = false)
    {
        Transform camT = CameraManager.Instance.StandardCameraTransform;

        // point0 and point1 are the ends of a segment attackingPlaneWidth long, centred on the
        // camera along its right axis, pulled 0.1 back and then rolled by attackingPlaneAngle
        // degrees around the view direction. For example, width 2 and angle 90 put each end 1 unit
        // from the camera on a line at right angles to the right axis.
        Vector3 point0 = camT.position + camT.right * attackingPlaneWidth * 0.5f;
        Vector3 point1 = camT.position + camT.right * -1.0f * attackingPlaneWidth * 0.5f;
        point0 = point0 - camT.forward * 0.1f;
        point1 = point1 - camT.forward * 0.1f;

        point0 = Quaternion.AngleAxis(attackingPlaneAngle, camT.forward) * (point0 - camT.position) + camT.position;
        point1 = Quaternion.AngleAxis(attackingPlaneAngle, camT.forward) * (point1 - camT.position) + camT.position;

        // One ray along the view, reaching attackingPlaneRange + 0.1. Every hit goes to
        // AttackGameObject, but only hits strictly closer than attackingPlaneRange go to
        // AttackBullets, so bullets in the last 0.1 are skipped. RaycastAll does not sort its
        // hits, so the body part that ignoreBodyParts lets through is whichever comes first in the
        // array.
        RaycastHit[] hits = Physics.RaycastAll(new Ray(camT.position, camT.forward), attackingPlaneRange + 0.1f);
        ignoreBodyParts = false;
        foreach (RaycastHit hit in hits)
        {
            if (hit.distance < attackingPlaneRange * 1.0f)
                AttackBullets(hit.collider.gameObject, hit.point, base.gameObject, test);
            AttackGameObject(hit.collider.gameObject, hit.point, base.gameObject, test);
        }
        // Second, fixed 1.7-unit ray that only considers gun pickups.
        hits = Physics.RaycastAll(new Ray(camT.position, camT.forward), 1.7f);
        foreach (RaycastHit hit in hits)
        {
            AttackGameObjectOnlyPickups(hit.collider.gameObject, hit.point, base.gameObject, test);
        }
    }

    private void AttackGameObjectOnlyPickups(GameObject g, Vector3 point, GameObject planeGameObject, bool test)
    {
        GunPickup gunPickup = g.GetComponent<GunPickup>();
        if (gunPickup != null)
        {
            if(test)
            {
                gunPickup.AvailablePickupEffectFadeIn();
                return;
            }
            PlaySliceSound();
            gunPickup.Shatter();
            PlayerActions.ShakeGlowReaction(2.0f, 5.5f);
        }
    }

    /// <summary>
    /// Cuts a bullet along the right axis of planeGameObject, which the cast passes in as the
    /// katana's own object. In test mode it only highlights the bullet.
    /// </summary>
    public void AttackBullets(GameObject g, Vector3 point, GameObject planeGameObject, bool test)
    {
        Bullet bullet = g.GetComponent<Bullet>();
        if (bullet != null)
        {
            if(test)
            {
                bullet.AvailablePickupEffectFadeIn();
                return;
            }
            bullet.SliceInHalf(planeGameObject.transform.right.normalized);
            PlayerActions.ShakeGlowReaction(2.0f, 5.5f);
            if(AchievementManager.Instance != null)
                AchievementManager.Instance.KatanaAchievement.BulletCut();
        }
    }

    /// <summary>
    /// Handles one hit object, checking in priority order Shatterable, BreakGlass, GunPickup, then
    /// a living enemy body part; only the first match is acted on. In test mode, shatterables and
    /// glass are left alone, while pickups and body parts get the highlight and the method returns.
    /// Any real hit ends with a single shake and glow.
    /// </summary>
    public virtual void AttackGameObject(GameObject g, Vector3 point, GameObject planeGameObject, bool test)
    {
        bool reaction = false;

        BriraroAiBodyPart bodypart = g.GetComponent<BriraroAiBodyPart>();
        if(bodypart == null)
            bodypart = CustomEnemyHead.GetBodyPartFromCustomHeadCollider(g);

        if (g.GetComponent<Shatterable>() != null)
        {
            if (!test)
            {
                Shatterable shatterable = g.GetComponent<Shatterable>();
                // Cut plane with the katana's up axis as normal, through the midpoint between
                // katana and target; katana at (0,0,0) and target at (0,0,4) give a plane through
                // (0,0,2).
                Plane p3 = new Plane(planeGameObject.transform.up, (planeGameObject.transform.position + g.transform.position) * 0.5f);
                shatterable.ShatterPlanar(p3);
                PlaySliceSound();
                reaction = true;
            }
        }
        else if (g.GetComponent<BreakGlass>() != null)
        {
            if (!test)
            {
                BreakGlass breakGlass = g.GetComponent<BreakGlass>();
                // The vector runs from the glass centre to a point half a unit behind the camera.
                // The scalar stays -1 when that point lies on the positive side of the pane's
                // right axis and becomes +1 otherwise, which signs the scatter normal by which
                // side of the glass the player is on.
                float scalar = -1.0f;

                Transform camT = CameraManager.Instance.StandardCameraTransform;
                Vector3 fromCameraToImpact = camT.position - camT.forward * 0.5f - breakGlass.gameObject.transform.position;
                Vector3 right = breakGlass.gameObject.transform.right;

                if (Vector3.Dot(fromCameraToImpact, right) < 0.0f)
                {
                    scalar = -scalar;
                }
                breakGlass.Break();
                breakGlass.InitPlanarScattering(point, -planeGameObject.transform.up, -planeGameObject.transform.right, breakGlass.GetSmallestDimensionNormal() * scalar);
                PlaySliceSound();
                reaction = true;
            }
        }
        else if (g.GetComponent<GunPickup>() != null)
        {
            if(test)
            {
                g.GetComponent<GunPickup>().AvailablePickupEffectFadeIn();
                return;
            }
            PlaySliceSound();
            g.GetComponent<GunPickup>().Shatter();
            reaction = true;
        }
        else if (bodypart && !ignoreBodyParts && !bodypart.GetBody().controller.IsDead)
        {
            if (test)
            {
                bodypart.GetBody().AvailablePickupEffectFadeIn();
                return;
            }
            // The push direction is randomised by GetPushDirection each time.
            bodypart.KatanaAttackReaction(GetPushDirection());
            PlaySliceSound();
            reaction = true;
            ignoreBodyParts = true;
            if(AchievementManager.Instance != null)
                AchievementManager.Instance.KatanaAchievement.PrimaryKill();
        }
        if (reaction)
        {
            PlayerActions.ShakeGlowReaction(2.0f, 5.5f);
        }
    }

    public override Vector3 GetPushDirection()
    {
        // Builds a random direction in camera space: x in [-1, 1], y in [0.5, 1] and z = 1, then
        // normalised. For example, x = 0 and y = 0.5 give (0, 0.447, 0.894), a push forward and
        // up.
        Vector3 Vec3Random = new Vector3(UnityEngine.Random.Range(-1.0f, 1.0f), 
            UnityEngine.Random.Range(0.5f, 1.0f), 
            1.0f).normalized;

        // The Vector3 converts to a Vector4 with w = 0, so the matrix applies the camera's
        // rotation and scale but not its position.
        Vec3Random = CameraManager.Instance.StandardCameraTransform.localToWorldMatrix * Vec3Random;
        return Vec3Random;
    }

    /// <summary>
    /// Static, so the throttle is shared by every katana. The hit sound plays at most once per 0.1
    /// s of real time, unaffected by time scale; hits at 1.00 s and 1.05 s produce one sound.
    /// </summary>
    private static float lastSliceSound = 0.0f;
    private void PlaySliceSound()
    {
        if (Time.realtimeSinceStartup > lastSliceSound + 0.1f)
        {
            AudioManager.Instance.PlayClip(AudioManager.AudioClips["Sounds/Source/katana_hit"], null, 1.0f, AudioManager.Instance.mixerSfxEnvironment, 128);
            lastSliceSound = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// Turns the held katana into a flying pickup. It places the throwaway object
    /// throwAwaySpawnDistance ahead of the main camera, flipped 180 degrees in roll and filed under
    /// Folders.Pickups. It then hides this weapon, destroys it after 5 seconds and removes it from
    /// the hand. Finally it launches the pickup at 45 units per second with spin around the
    /// camera's x axis.
    /// </summary>
    public override void SpawnThrowAway()
    {
        throwAwaySpawnTransform = Camera.main.transform;
        Vector3 direction = throwAwaySpawnTransform.position - Camera.main.transform.position;
        direction = Camera.main.transform.forward;

        GameObject spawnedGun = GetThrowawayGameObject();
        spawnedGun.GetComponent<Rigidbody>().isKinematic = false;
        spawnedGun.transform.position = Camera.main.transform.position + direction * throwAwaySpawnDistance;
        spawnedGun.transform.rotation = Quaternion.Euler(throwAwaySpawnTransform.rotation.eulerAngles + new Vector3(0.0f, 0.0f, 180.0f));

        spawnedGun.transform.parent = Folders.Pickups;

        gameObject.SetActive(false);
        gameObject.ReleaseRecorders ();
        Destroy(this.gameObject, 5.0f);

        HandManager.THIS.RemoveWeapon(true, false);

        if (spawnedGun != null)
        {
            Rigidbody rb = spawnedGun.GetComponent<Rigidbody>();
            rb.velocity = Camera.main.transform.forward.normalized * 45.0f;
            rb.maxAngularVelocity = 10.0f;
            rb.angularVelocity = Camera.main.transform.rotation * new Vector3(2.0f, 0.0f, 0.0f);
            // Marks the pickup as thrown by the player and lets enemies pick it up again.
            spawnedGun.GetComponent<GunPickup>().SetJustThrownByPlayer(true);
            spawnedGun.GetComponent<GunPickup>().unpickableByEnemy = false;

            SpawnThrowawayAdditional(spawnedGun);
        }
    }

    /// <summary>
    /// Snaps the dummy and container to a wind-up pose, then tweens both over 0.3 × 0.9 ×
    /// attackDelay; attackDelay 0.5 gives 0.135 s. Clearing the existing tweens first lets a new
    /// swing replace one in progress. When the dummy tween completes, SwingReturnAnimation starts.
    /// </summary>
    protected override void LaunchAttackAnimation()
    {
        LaunchAnimationTrigger("Attack");

        float animationTime = 0.9f;
        ClearAnimationTweens();

        Tweener tween;
        float durationModifier = attackDelay * animationTime;
        this.dummy.localRotation = Quaternion.Euler(330, 135, 0);
        this.Container.localPosition = defaultContainerPosition + new Vector3(-0.3f, 0.45f, 0.0f);

        tween = HOTween.To(dummy, durationModifier * 0.3f, new TweenParms()
            .AutoKill(true)
            .Ease(EaseType.Linear)
            .Delay(0.0f)
            .OnComplete(SwingReturnAnimation)
            .Prop("localRotation", Quaternion.Euler(7, 326, 0)));
        this.animationTweens.Add (tween);

        tween = HOTween.To(Container, durationModifier * 0.3f, new TweenParms()
            .AutoKill(true)
            .Ease(EaseType.Linear)
            .Delay(0.0f)
            .Prop("localPosition", new Vector3(0.6f, -0.1f, 0.0f)));
        this.animationTweens.Add (tween);

        Invoke("ActivateTrail", 0.02f);
    }

    /// <summary>
    /// Return leg based on 2.9 × attackDelay. With attackDelay 0.5 that is 1.45: the dummy waits
    /// 0.725 s and then moves for 1.015 s, while the container eases home over the full 1.45 s
    /// straight away. The trail goes off almost at once, so it only shows during the forward swing.
    /// </summary>
    private void SwingReturnAnimation()
    {
        float animationTime = 2.9f;
        ClearAnimationTweens();


        Tweener tween;
        float durationModifier = attackDelay * animationTime;

        tween = HOTween.To(dummy, durationModifier * 0.7f, new TweenParms()
            .AutoKill(true)
            .Ease(EaseType.EaseInOutBack)
            .Delay(durationModifier * 0.5f)
            .Prop("localPosition", Vector3.zero)
            .Prop("localRotation", defaultDummyRotation));
        this.animationTweens.Add(tween);

        tween = HOTween.To(Container, durationModifier * 1.0f, new TweenParms()
            .AutoKill(true)
            .Ease(EaseType.EaseInOutBack)
            .Delay(0.0f)
            .Prop("localPosition", defaultContainerPosition)
            .Prop("localRotation", defaultContainerRotation));
        this.animationTweens.Add(tween);

        Invoke("DeactivateTrail", 0.001f);
    }

    private void ActivateTrail()
    {
        // trail stays null until SetTrail has been called, so both trail toggles check it first.
        if(trail)
            trail.isActive = true;
    }

    private void DeactivateTrail()
    {
        
        if (trail)
            trail.isActive = false;
    }

    /// <summary>
    /// Also destroys the helper dummy, because it sits outside the weapon's hierarchy and would
    /// survive the weapon's own delayed Destroy.
    /// </summary>
    protected override void SpawnThrowawayAdditional(GameObject thrownGun)
    {
        thrownGun.GetComponent<GunPickup>().used = false;
        dummy.gameObject.ReleaseRecorders ();
        Destroy (dummy.gameObject);
    }
}
