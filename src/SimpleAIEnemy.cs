/*
 * Drives one enemy's AI each frame. At spawn it picks a weapon, then each frame it derives the
 * behaviour (civilian, melee or gunman) from the weapon it holds and runs the matching routine:
 * patrol between navpoints until the action focus is seen, then chase, shoot, or detour to grab a
 * gun pickup. Stun, off-mesh-link traversal and dashing interrupt the normal routine, and all
 * movement goes through SetAgentDestination on the NavMeshAgent. On Start the component re-adds
 * itself on the child named Mind, removes the original and registers with SimpleAIEnemyManager.
 * Kill unregisters it, drops the weapon and destroys the parent object after two seconds.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The Random* values are pools; SetupEnemyType replaces them with one concrete value before the
/// weapon is chosen.
/// </summary>
public enum SimpleAIEnemyTypeSelection
{
    GunmanPistol,
    RandomAny,
    RandomGunmanMelee,
    RandomGunman,
    Civilian,
    GunmanShotgun,
    GunmanMachinegun,
    Melee
};
public enum SimpleAIAlertLevel
{
    Calm, Aware

};
public enum SimpleAIBehaviourType
{
    Civilian,
    Melee,
    Gunman
};

public enum SimpleAIMeleeBehaviourType
{
    Undetermined,
    RunToPlayer,
    GrabWeapon
};

public enum SimpleAISpecialMoveStatus
{
    Normal,
    Dashing
};

public enum SimpleAIOffMeshStatus
{
    OnMesh,
    OffMesh
}

[Serializable]
public class SimpleAIEnemy : MonoBehaviour
{
    public SimpleAIEnemyTypeSelection EnemyTypeSelector;
    public SimpleAIAlertLevel AlertLevel;
    public SimpleAIBehaviourType BehaviourType;
    /// <summary>
    /// Melee sub-plan; Undetermined makes ActionMeleeBehaviour choose again between chasing the
    /// focus and grabbing a pickup on its next aware frame.
    /// </summary>
    public SimpleAIMeleeBehaviourType MeleeBehaviourType;
    /// <summary>
    /// While Dashing, ActionGunmanBehaviour hands each aware frame to ActionDash, which sets this
    /// back to Normal on arrival.
    /// </summary>
    public SimpleAISpecialMoveStatus  SpecialMoveStatus;
    public SimpleAIOffMeshStatus offmeshStatus;
    public SimpleAIOffMeshLink offmeshLink;

    private NavMeshAgent agent;
    private NavMeshObstacle obstacle;
    /// <summary>
    /// aimTargetReal is placed where the shot should go (the focus or its predicted position);
    /// aimTarget follows it, and the hand turns toward aimTargetReal.
    /// </summary>
    public Transform aimTarget, aimTargetReal;
    public GameObject mesh, hand, weaponContainer;
    public Material standardMaterial, stunnedMaterial;
    public SimpleAIWeapon weapon;

    public GameObject PistolWeaponPrefab, MachineGunWeaponPrefab, ShotGunWeaponPrefab, meleeWeaponPrefab;
    public Transform currentNavPoint;
    private Vector3 stunDirection;

    public Transform ActionFocus;
    /// <summary>
    /// Percent chance, rolled again after every weapon attack, that the next aim leads the target.
    /// </summary>
    [Range(0.0f, 100.0f)]
    public int PredictiveChance = 0;
    private bool doPredictiveAimOnNextAttack = false;
    /// <summary>
    /// Focus position from the previous Aim call; the difference to the current position is used as
    /// the target's per-frame velocity.
    /// </summary>
    private Vector3 lastFrameTargetPosition;

    public GameObject gunPickupToGrab;

    public float stunTime = 1f;
    public bool StaysInOnePlace;
    public LayerMask eyesightLayerMask;
    /// <summary>
    /// Shared by all enemies; increased in Kill and reset to zero by SimpleAIEnemySpawner.Start.
    /// </summary>
    public static int TOTALKILLS = 0;

    private float stunTimer;
    /// <summary>
    /// True only on the copy created on the Mind child, which is the instance that goes on to run.
    /// </summary>
    private bool movedToMind = false;
    public bool IsDead = false;
    /// <summary>
    /// Stays true until NavpointNavigationBehaviour picks a navpoint itself; while true, a gunman
    /// who loses sight keeps walking its navpoints instead of heading for the focus.
    /// </summary>
    private bool isNavPointDefault = true;

    [HideInInspector]
    public Vector3 stunImpact;

    private bool debugAware;

    /// <summary>
    /// Any value above -1 replaces agent.speed each time SetAgentDestination runs, overriding the
    /// speed a behaviour set just before; the default -10 leaves those speeds alone.
    /// </summary>
    public float WalkSpeedOverride = -10f;
    public float AimSpeed = 5f;

    [Range(0f, 180f)]
    public float CloseEnoughAngle = 5f;
    public float sightDistance = 30f;
    public bool canClimb = true;
    public bool canFall = true;

    private void Awake()
    {
    }

    void Start()
    {
        // The enemy logic must live on the Mind child: the first Start adds a SimpleAIEnemy there,
        // passing this instance, marks it as moved and removes this component, so the setup below
        // runs only on the Mind copy.
        if (!movedToMind)
        {
            Transform mind = transform.Find("Mind");
            GameObject mindGameObject = mind.gameObject;
            SimpleAIEnemy mindScript = mindGameObject.AddComponent<SimpleAIEnemy>(this);
            mindScript.movedToMind = true;
            DestroyImmediate(this);
            return;
        }

        agent = gameObject.GetComponent<NavMeshAgent>();
        SetActionFocus(ActionFocus);

        // Without an assigned pickup, the melee plan is decided fresh once the enemy becomes
        // aware.
        if (gunPickupToGrab == null)
        {
            MeleeBehaviourType = SimpleAIMeleeBehaviourType.Undetermined;
        }

        // perform spawning (choose enemy type)
        SetupEnemyType();

        // Registration lets SimpleAIEnemyManager.GetEnemiesInDistance find this enemy until Kill
        // removes it.
        SimpleAIEnemyManager.RegisterEnemySpawn(this);
        RerollPredictiveAimChance();
    }

    void SetupEnemyType()
    {
        // Random pools are resolved first so the chain below sees only concrete types; for
        // example, RandomGunman picks machinegun, shotgun or pistol with one chance in three each.
        if (EnemyTypeSelector == SimpleAIEnemyTypeSelection.RandomAny)
        {
            SimpleAIEnemyTypeSelection[] possibleSelection = { SimpleAIEnemyTypeSelection.Civilian, SimpleAIEnemyTypeSelection.GunmanMachinegun, SimpleAIEnemyTypeSelection.GunmanShotgun, SimpleAIEnemyTypeSelection.GunmanPistol, SimpleAIEnemyTypeSelection.Melee };
            EnemyTypeSelector = possibleSelection[UnityEngine.Random.Range(0, possibleSelection.Length)];
        }
        if (EnemyTypeSelector == SimpleAIEnemyTypeSelection.RandomGunmanMelee)
        {
            SimpleAIEnemyTypeSelection[] possibleSelection = { SimpleAIEnemyTypeSelection.GunmanMachinegun, SimpleAIEnemyTypeSelection.GunmanShotgun, SimpleAIEnemyTypeSelection.GunmanPistol, SimpleAIEnemyTypeSelection.Melee };
            EnemyTypeSelector = possibleSelection[UnityEngine.Random.Range(0, possibleSelection.Length)];
        }
        if (EnemyTypeSelector == SimpleAIEnemyTypeSelection.RandomGunman)
        {
            SimpleAIEnemyTypeSelection[] possibleSelection = { SimpleAIEnemyTypeSelection.GunmanMachinegun, SimpleAIEnemyTypeSelection.GunmanShotgun, SimpleAIEnemyTypeSelection.GunmanPistol };
            EnemyTypeSelector = possibleSelection[UnityEngine.Random.Range(0, possibleSelection.Length)];
        }

        

        // Civilian gets no weapon, which makes DetermineBehaviourType report Civilian.
        if (EnemyTypeSelector == SimpleAIEnemyTypeSelection.Civilian)
        {
            GiveWeapon(null);
            return;
        }
        if (EnemyTypeSelector == SimpleAIEnemyTypeSelection.GunmanPistol)
        {
            GiveWeapon(PistolWeaponPrefab);
            return;
        }
        if (EnemyTypeSelector == SimpleAIEnemyTypeSelection.GunmanShotgun)
        {
            GiveWeapon(ShotGunWeaponPrefab);
            return;
        }
        if (EnemyTypeSelector == SimpleAIEnemyTypeSelection.GunmanMachinegun)
        {
            GiveWeapon(MachineGunWeaponPrefab);
            return;
        }
        if (EnemyTypeSelector == SimpleAIEnemyTypeSelection.Melee)
        {
            GiveWeapon(meleeWeaponPrefab);
            return;
        }
        

    }

    /// <summary>
    /// Called every frame from Update, so picking up or dropping a weapon changes behaviour on the
    /// next frame; a SimpleAIWeaponMelee means Melee, and any other weapon means Gunman.
    /// </summary>
    SimpleAIBehaviourType DetermineBehaviourType()
    {

        // Unarmed ...
        if (weapon == null)
        {
            BehaviourType = SimpleAIBehaviourType.Civilian;
        }
        else
        {
            if (weapon is SimpleAIWeaponMelee)
            {
                BehaviourType = SimpleAIBehaviourType.Melee;
            }
            else
            {
                BehaviourType = SimpleAIBehaviourType.Gunman;
            }
        }
        return BehaviourType;

    }

    void Update()
    {

        // Once Kill sets this, the enemy stops all updates until its object is destroyed.
        if (IsDead)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.V))
        {
            debugAware = !debugAware;
        }

        DetermineBehaviourType();

        // Counts down without a floor; IsStunned is true only while it is above zero, and
        // GetStunProgress clamps the negative values.
        stunTimer -= Time.deltaTime;

        // Melee enemies move at a fixed 10, or 6.5 while stunned, before later steps may change
        // the speed this frame.
        if (BehaviourType == SimpleAIBehaviourType.Melee)
        {
            if (!IsStunned())
            {
                agent.speed = 10f;
            }
            else
            {
                agent.speed = 6.5f;
            }
        }

        // Checked before the behaviours, so no behaviour runs while the agent is crossing an
        // off-mesh link.
        UpdateOffmesh();

        if (!IsStunned())
        {
            if (offmeshStatus != SimpleAIOffMeshStatus.OffMesh)
            {
                // Runs on every unstunned on-mesh frame and undoes what Stun changed: the hand
                // reappears, the agent is enabled and the standard material is restored.
                SetUnstunned();
                if (BehaviourType == SimpleAIBehaviourType.Civilian)
                {
                    ActionCivilianBehaviour();
                }
                else if (BehaviourType == SimpleAIBehaviourType.Gunman)
                {
                    ActionGunmanBehaviour();
                }
                else if (BehaviourType == SimpleAIBehaviourType.Melee)
                {
                    ActionMeleeBehaviour();
                }
            }
        }
        else
        {
            ActionStunned();
        }

        if (currentNavPoint != null)
        {
            Debug.DrawRay(transform.position, transform.position - currentNavPoint.position, Color.blue);
        }
    }

    void UpdateOffmesh()
    {

        // While crossing a link that carries a SimpleAIOffMeshLink, its TraverseSpeedOverride sets
        // the agent speed; other links keep the current speed.
        if (agent.isOnOffMeshLink)
        {
            offmeshStatus = SimpleAIOffMeshStatus.OffMesh;
            OffMeshLink currentLink = agent.currentOffMeshLinkData.offMeshLink;
            SimpleAIOffMeshLink foundOffmeshLink = currentLink != null ? currentLink.gameObject.GetComponent<SimpleAIOffMeshLink>() : null;
            if (foundOffmeshLink != null)
            {
                agent.speed = foundOffmeshLink.TraverseSpeedOverride;
            }
        }
        else
        {
            offmeshStatus = SimpleAIOffMeshStatus.OnMesh;
        }
    }

    void ActionStunned()
    {
        // Speed is zeroed, but a destination 3 units along the stun direction is still set, and
        // the aim keeps tracking the focus.
        Aim(ActionFocus);
        agent.speed = 0f;
        SetAgentDestination(transform.position + stunDirection.normalized * 3f);
    }

    void ActionCivilianBehaviour()
    {
        // An aware civilian keeps facing the focus while creeping between navpoints at speed 1.
        if (AlertLevel == SimpleAIAlertLevel.Aware)
        {
            Aim(ActionFocus);
            agent.speed = 1f;
            NavpointNavigationBehaviour();
        }
        else
        {
            // calm
            RandomPatrolBehaviour();
        }
    }

    void ActionMeleeBehaviour()
    {
        if (AlertLevel == SimpleAIAlertLevel.Aware)
        {
            // The plan is chosen once: grab the nearest gun pickup if it is closer than the focus,
            // otherwise run at the focus. For example, a focus 10 units away and a pickup 4 units
            // away give GrabWeapon.
            if (MeleeBehaviourType == SimpleAIMeleeBehaviourType.Undetermined)
            {
                gunPickupToGrab = null;
                Transform nearestGunPickup = GetNearestGunPickup();

                if (nearestGunPickup != null)
                {

                    if ((ActionFocus.position - transform.position).magnitude > (nearestGunPickup.transform.position - transform.position).magnitude)
                    {
                        gunPickupToGrab = nearestGunPickup.gameObject;
                        MeleeBehaviourType = SimpleAIMeleeBehaviourType.GrabWeapon;
                    }
                    else
                    {
                        MeleeBehaviourType = SimpleAIMeleeBehaviourType.RunToPlayer;
                    }

                }
                else
                {
                    MeleeBehaviourType = SimpleAIMeleeBehaviourType.RunToPlayer;
                }

            }


            if (MeleeBehaviourType == SimpleAIMeleeBehaviourType.RunToPlayer)
            {
                Aim(ActionFocus);
                SetAgentDestination(ActionFocus.position);
            }
            else
            {
                if (MeleeBehaviourType == SimpleAIMeleeBehaviourType.GrabWeapon)
                {
                    // A pickup destroyed in the meantime compares equal to null in Unity, so the
                    // enemy falls back to RunToPlayer.
                    if (gunPickupToGrab != null)
                    {
                        Aim(gunPickupToGrab.transform);
                        SetAgentDestination(gunPickupToGrab.transform.position);

                        // Within 1 unit of the weapon container, the pickup's enemy gun is
                        // equipped and the pickup removed. If that gun is not melee,
                        // DetermineBehaviourType switches the enemy to Gunman on the next frame.
                        if ((weaponContainer.transform.position - gunPickupToGrab.transform.position).magnitude < 1f)
                        {
                            GiveWeapon(gunPickupToGrab.GetComponent<GunPickup>().enemyGunPrefab);
                            Destroy(gunPickupToGrab);
                            MeleeBehaviourType = SimpleAIMeleeBehaviourType.Undetermined;
                        }
                    }
                    else
                    {
                        MeleeBehaviourType = SimpleAIMeleeBehaviourType.RunToPlayer;
                    }
                }
            }
        }
        else
        {

            // calm
            RandomPatrolBehaviour();
        }
    }

    void ActionGunmanBehaviour()
    {
        if (AlertLevel == SimpleAIAlertLevel.Aware)
        {

            // A dash overrides all other gunman actions until it ends.
            if (SpecialMoveStatus == SimpleAISpecialMoveStatus.Dashing)
            {
                ActionDash();
            }
            else
            {
                // With the focus in sight, the gunman aims, tries to fire and strolls between
                // navpoints at speed 2. Out of sight, it moves at 6, either on its navpoint route
                // or straight to the focus once it has picked navpoints itself.
                if (CanSeeCurrentActionFocus())
                {
                    Aim(ActionFocus);
                    Attack();


                    agent.speed = 2f;
                    NavpointNavigationBehaviour();
                }
                else
                {
                    agent.speed = 6f;

                    if (isNavPointDefault)
                    {
                        NavpointNavigationBehaviour();
                    }
                    else
                    {
                        SetAgentDestination(ActionFocus.position);
                    }

                }
            }
        }
        else if (AlertLevel == SimpleAIAlertLevel.Calm)
        {

            // calm
            RandomPatrolBehaviour();
        }
    }

    void StartDash()
    {

    }

    void ActionDash()
    {
        // With the agent off, the transform is moved directly toward the navpoint by up to 10 units
        // per frame, and the agent is re-enabled only when within 0.2 units of it.
        agent.enabled = false;
        agent.SetDestination(currentNavPoint.position);
        float dashSpeed = 10f;
        transform.position = Vector3.MoveTowards(transform.position, currentNavPoint.position, dashSpeed);



        bool reachedDestination = ReachedPosition(currentNavPoint.position);

        if (reachedDestination)
        {
            SpecialMoveStatus = SimpleAISpecialMoveStatus.Normal;
            agent.enabled = true;
        }
    }

    /// <summary>
    /// Arrival tolerance of 0.2 units, used both for switching navpoints and for ending a dash.
    /// </summary>
    bool ReachedPosition(Vector3 pos)
    {
        return Vector3.Distance(transform.position, pos) < 0.2f;
    }

    void NavpointNavigationBehaviour()
    {
        // With no navpoint, the enemy starts with a random one from the whole set.
        if (currentNavPoint == null)
        {
            currentNavPoint = SimpleAINavpoints.GetRandomNavPoint();
            isNavPointDefault = false;
        }


            if (currentNavPoint != null)
            {

                // On arrival, a new navpoint within 20 units is chosen (any navpoint if none is
                // that close), unless StaysInOnePlace keeps the enemy where it is.
                if (ReachedPosition(currentNavPoint.position) && !StaysInOnePlace)
                {
                    currentNavPoint = SimpleAINavpoints.GetRandomNavPointInDistance(transform.position, 20f);
                    isNavPointDefault = false;
                }
            }

            if (currentNavPoint != null)
            {
                SetAgentDestination(currentNavPoint.position);
            }
    }

    public void RandomPatrolBehaviour()
    {
        // Only a sighting of the focus raises alertness; nothing in this class sets AlertLevel
        // back to Calm.
        if (!CanSeeCurrentActionFocus())
        {

            agent.speed = 2f;
            NavpointNavigationBehaviour();
        }
        else
        {
            AlertLevel = SimpleAIAlertLevel.Aware;
        }
    }

    public bool CanSeeTarget(Transform target)
    {
        // Sight is a single ray from the hand toward the target, started 1.5 units out so
        // colliders nearer the hand are not tested.
        Vector3 direction = (target.position - hand.transform.position);
        direction.Normalize();

        Ray ray = new Ray(hand.transform.position + direction * 1.5f, direction);

        Debug.DrawRay(ray.origin, ray.direction * sightDistance, Color.magenta);

        RaycastHit hit;
        Physics.Raycast(ray, out hit, sightDistance, eyesightLayerMask);

        // The target counts as seen only if the first hit on eyesightLayerMask within
        // sightDistance is the target's own transform; a hit on a child collider or on anything in
        // between counts as not seen.
        if (hit.collider != null && hit.collider.transform.GetInstanceID() == target.GetInstanceID())
        {
            return true;
        }
        return false;
    }

    public bool CanSeeCurrentActionFocus()
    {
        return CanSeeTarget(ActionFocus);
    }



    public void SetActionFocus(Transform newActionFocus)
    {
        // A null focus falls back to the Hitbox child of the object tagged Player.
        if (newActionFocus == null)
        {
            newActionFocus = GameObject.FindWithTag("Player").transform.Find("Hitbox");
        }

        this.ActionFocus = newActionFocus;
    }

    public void SetWeaponAttackDelay(float delay)
    {
        if (weapon != null)
        {
            weapon.CurrentAttackDelay = delay;
        }
    }

    /// <summary>
    /// Same steps as Aim but without prediction or turn limit: the huge lerp factor is clamped to
    /// 1, and the huge rotation step reaches the direction at once.
    /// </summary>
    public void AimAtActionFocusInstantly()
    {
        Transform target = ActionFocus;
        aimTarget.parent = null;
        if (target != null)
        {
            aimTargetReal.transform.position = target.position;
            lastFrameTargetPosition = target.position;

            // immediately, rotate and move everything into place
            aimTarget.position = Vector3.Lerp(aimTarget.position, aimTargetReal.position, 100000f * Time.deltaTime);

            Vector3 dir = (aimTargetReal.position - hand.transform.position).normalized;

            float aimSpeedRad = 10000000f;
            Vector3 handAimDir = Vector3.RotateTowards(hand.transform.forward, dir, aimSpeedRad, 0f);
            hand.transform.rotation = Quaternion.LookRotation(handAimDir);
        }
    }

    public void Aim(Transform target)
    {
        // Detaching aimTarget lets it be placed in world space independently of the enemy's own
        // movement.
        aimTarget.parent = null;
        if (target != null)
        {

            if (doPredictiveAimOnNextAttack && weapon != null)
            {
                // Target velocity is taken as the focus's movement since the previous Aim call.
                aimTargetReal.transform.position = GetTargetPredictedPosition(target.position, target.position - lastFrameTargetPosition, transform.position, weapon.projectileSpeed);
            }
            else
            {
                aimTargetReal.transform.position = target.position;
            }

            lastFrameTargetPosition = target.position;

            // move aimtarget position a bit
            aimTarget.position = Vector3.Lerp(aimTarget.position, aimTargetReal.position, 1000000f * Time.deltaTime);

            Vector3 dir = ( aimTargetReal.position - hand.transform.position).normalized;

            // The hand turns at most AimSpeed degrees per second: with AimSpeed 5 and a 0.02 s
            // frame, that is 0.1 degrees this frame.
            float aimSpeedRad =  Mathf.Deg2Rad*AimSpeed * Time.deltaTime;
            Vector3 handAimDir = Vector3.RotateTowards(hand.transform.forward, dir, aimSpeedRad, 0f);
            Debug.DrawRay(transform.position, handAimDir*4f, Color.blue);
            hand.transform.rotation = Quaternion.LookRotation(handAimDir);
        }
    }

    public void Attack()
    {
        if (CanSeeCurrentActionFocus() && !IsDead && !IsStunned())
        {
            // only attack when pointed at player ~roughly;
            Vector3 toTargetDirection = (aimTargetReal.position - hand.transform.position).normalized;
            if (Vector3.Angle(hand.transform.forward, toTargetDirection) < CloseEnoughAngle)
            {
                if (weapon != null)
                {
                    // The weapon decides whether it is ready; the predictive roll is redone after
                    // every call either way.
                    weapon.Attack();
                    RerollPredictiveAimChance();
                }
            }
        }
    }

    void RerollPredictiveAimChance()
    {
        // An integer roll from 0 to 99 is checked with <=, so a PredictiveChance of 30 passes on
        // rolls 0 to 30.
        doPredictiveAimOnNextAttack = UnityEngine.Random.Range(0, 100) <= PredictiveChance;
    }

    Vector3 GetTargetPredictedPosition(Vector3 targetPosition, Vector3 targetVelocity, Vector3 shootingPosition, float bulletSpeed)
    {
        if (doPredictiveAimOnNextAttack)
        {
            // Leads the target by the bullet's travel time: a focus 14 units away with speed 28
            // takes 0.5 s, and moving 0.1 per frame gives a point 0.1 × 60 × 0.5 = 3 units ahead.
            float distance = (targetPosition - shootingPosition).magnitude;
            float timeForBullet = distance / bulletSpeed;

            // multiplied with about 60
            Vector3 predictedPosition = targetPosition + (targetVelocity * 60f * timeForBullet);
            return predictedPosition;
        }
        else
        {
            return targetPosition;
        }
    }

    public void Stun(Vector3 direction)
    {
        // The agent is stopped only if enabled, since ActionDash and Kill disable it.
        if (agent.enabled)
        {
            agent.Stop();
        }
        
        // Resetting the melee plan makes the enemy reconsider after the stun, and being stunned
        // always makes it aware.
        MeleeBehaviourType = SimpleAIMeleeBehaviourType.Undetermined;
        AlertLevel = SimpleAIAlertLevel.Aware;

        
        // Restarts the full stun; Update counts it down, and SetUnstunned restores the hand, agent
        // and material once it runs out.
        stunTimer = stunTime;
        stunDirection = direction;
        hand.SetActive(false);
        agent.speed = 5f;
        mesh.GetComponent<Renderer>().material = stunnedMaterial;
    }

    void SetUnstunned()
    {
        if (IsDead)
        {
            return;
        }

        hand.SetActive(true);
        agent.enabled = true;

        mesh.GetComponent<Renderer>().material = standardMaterial;
    }



    Transform GetNearestGunPickup()
    {
        Transform nearest = null;
        Vector3 p = transform.position;

        Transform pickups = Folders.Pickups;

        // Pickups 1999 units away or farther are never chosen; returns null when no child
        // qualifies.
        float smallestMag = 1999;

        for (int i = 0; i < pickups.childCount; i++)
        {
            Transform child = pickups.GetChild(i);

            // Pickups without an enemy gun prefab are skipped, as they give an enemy nothing to
            // equip.
            GunPickup GP = child.gameObject.GetComponent<GunPickup>();
            if (GP.enemyGunPrefab == null)
            {
                continue;
            }

            float dist = (child.position - p).magnitude;

            if (dist < smallestMag)
            {
                smallestMag = dist;
                nearest = child;
            }
        }
        return nearest;
    }

    void OnCollisionEnter(Collision col)
    {
    }



    void SetAgentDestination(Vector3 p)
    {
        if (WalkSpeedOverride > -1f)
        {
            agent.speed = WalkSpeedOverride;
        }
        if (agent.enabled)
        {
            agent.SetDestination(GetNearestPointOnNavMesh(p));
        }
    }


    /// <summary>
    /// Returns the point unchanged, so destinations go to the agent exactly as given.
    /// </summary>
    Vector3 GetNearestPointOnNavMesh(Vector3 p)
    {
        return p;
    }

    public void DropWeapon()
    {
        if (weapon != null)
        {
            // The weapon leaves a pickup behind, and the enemy falls back to the melee weapon.
            weapon.Drop();
            RemoveWeapon();

            GiveWeapon(meleeWeaponPrefab);
        }
    }

    public bool IsStunned()
    {
        return stunTimer > 0f;
    }

    public float GetStunProgress()
    {
        // Fraction of the stun remaining: 0.25 s left of a 1 s stun gives 0.25; after expiry the
        // negative timer clamps to 0.
        return Mathf.Clamp(stunTimer / stunTime, 0f, 1f);
    }

    public void RemoveWeapon()
    {
        if (weapon != null)
        {
            Destroy(weapon.gameObject);
        }
    }

    public void GiveWeapon(GameObject prefab)
    {
        RemoveWeapon();

        if (prefab != null)
        {
            // The new weapon sits at the container's origin and orientation, and points back to
            // this enemy through owner.
            GameObject newWeaponGameObject = Instantiate(prefab);

            newWeaponGameObject.transform.parent = weaponContainer.transform;
            newWeaponGameObject.transform.localPosition = Vector3.zero;
            newWeaponGameObject.transform.localRotation = Quaternion.identity;
            weapon = newWeaponGameObject.GetComponent<SimpleAIWeapon>();
            weapon.owner = this;
        }
    }

    public void Kill()
    {
        // The on-screen counter shows the total across all enemies since the spawner last reset
        // it.
        TOTALKILLS++;
        TextManager.DisplayQuick(" " + TOTALKILLS + " ", 0.4f);

        SimpleAIEnemyManager.RegisterEnemyDeath(this);
        agent.enabled = false;
        DropWeapon();

        IsDead = true;
        // The parent, not this Mind object, is destroyed, which removes the whole enemy after 2 s.
        Destroy(transform.parent.gameObject, 2f);
    }

}
