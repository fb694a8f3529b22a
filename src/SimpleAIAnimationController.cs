/*
 * Drives a humanoid enemy's animator, hand IK, held weapon and ragdoll from the state of a
 * separate AI object referenced by mind. On its first Start the component hands itself to the
 * child named Body, and only that instance reads the AI, Animator and NavMeshAgent. Each frame it
 * feeds movement into animator parameters, attaches the AI's weapon to the right hand and forwards
 * aim and shot events. It also reacts to death and stun by switching between ragdoll and
 * animation. LateUpdate then snaps the body to the agent and turns it toward its focus, and bodies
 * without an Animator run in capsule mode, which skips most animation work.
 */
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.AI;

public class SimpleAIAnimationController : MonoBehaviour
{
	void Awake()
	{
            }

    void Start()
    {
        // On the parent, this adds an instance to the Body child through an AddComponent overload
        // given this component. It flags that instance as already moved so the hand-off isn't
        // repeated, then removes itself at once so none of the rest of Start or Update runs on the
        // parent.
        if (!movedToBody)
        {
            var target = transform.Find("Body").gameObject;
            target.AddComponent<SimpleAIAnimationController>(this).movedToBody = true;

            DestroyImmediate(this);
            return;
        }

        ai = mind.GetComponent<SimpleAIEnemy>();

        animator = GetComponent<Animator>();
        // Without an Animator the body is treated as a plain capsule: animator, IK and ragdoll
        // steps are skipped, and death destroys the whole object.
        if (animator == null)
        {
            capsuleMode = true;
        }

        agent = mind.GetComponent<NavMeshAgent>();
    }

    // Update is called once per frame
    void Update()
    {
        // FindWeaponParts runs before UpdateWeapon so the gun is aimed on the same frame it is
        // first attached.
        UpdateAnimator();

        FindWeaponParts();

        UpdateWeapon();

        ScrapInfoFromMind();

        DebugStuff();
    }

    [ShowInDebug]
    public GameObject mind;

    [ShowInDebug]
    public GameObject rightHand;
    GameObject gun;
    GameObject handle;

    SimpleAIEnemy ai;
    Animator animator;
    NavMeshAgent agent;

    [ShowInDebug]
    public Transform virtualHand;

    float rootCurrentY;

    Tweener lookAtTweener;
    Tweener lookAtTweenerBack;

    /// <summary>
    /// IK only runs for a living, unstunned, animated body.
    /// </summary>
    void OnAnimatorIK(int layerIndex)
    {
        if (capsuleMode || ai.IsStunned() || ai.IsDead)
        {
            return;
        }

        // In gunfight mode, once a gun with a Handle child has been found, the right hand is
        // pulled 20 percent toward virtualHand's pose.
        if (handle != null && GunfightMode)
        {
            animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 0.2f);
            animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 0.2f);

            animator.SetIKPosition(AvatarIKGoal.RightHand, virtualHand.transform.position);
            animator.SetIKRotation(AvatarIKGoal.RightHand, virtualHand.transform.rotation);
        }

        if (lookAt != null)
        {
            animator.SetLookAtPosition(lookAt.position);
            // A body weight of 0.4 and a head weight of 0.6 scale the overall lookAtWeight that
            // LookAtThing animates.
            animator.SetLookAtWeight(lookAtWeight, .4f, 0.6f);
        }
    }

    [ShowInDebug]
    public Transform lookAt;
    [ShowInDebug]
    public float lookAtWeight;

    /// <summary>
    /// Replaces any running look-at tweens. The weight rises to 0.6 over time/2, and a second
    /// tween, delayed by time, brings it back to 0 over another time/2. For time 2 the weight
    /// climbs during the first second, holds until second 2 and drops by second 3.
    /// </summary>
    public void LookAtThing(Transform position, float time)
    {
        lookAt = position;

        if (lookAtTweener != null)
        {
            lookAtTweener.Kill();
        }

        if (lookAtTweenerBack != null)
        {
            lookAtTweenerBack.Kill();
        }
        lookAtTweener = HOTween.To(this, time / 2, new TweenParms().Prop("lookAtWeight", 0.6f).UpdateType(UpdateType.Update).Ease(EaseType.EaseOutBack).AutoKill(true));
        lookAtTweenerBack = HOTween.To(this, time / 2, new TweenParms().Prop("lookAtWeight", 0f).UpdateType(UpdateType.Update).Ease(EaseType.EaseOutBack).AutoKill(true).Delay(time));
    }

    void UpdateWeapon()
    {
        if (gun == null)
        {
            return;
        }

        // The weapon fires along virtualHand's forward axis every frame, so aiming is done by
        // moving virtualHand.
        gun.GetComponent<SimpleAIWeapon>().ShootDirection = virtualHand.forward;

        // ShootHappened is a one-shot flag from the weapon, and clearing it here makes each shot
        // trigger the animation once. Capsule bodies leave the flag set.
        if (gun.GetComponent<SimpleAIWeapon>().ShootHappened && capsuleMode == false)
        {
            animator.SetTrigger("Shoot");
            animator.SetLayerWeight(1, 1);
            gun.GetComponent<SimpleAIWeapon>().ShootHappened = false;
        }
    }

    float weaponOffsetLast = 0;


    void UpdateAnimator()
    {
        if (capsuleMode)
        {
            return;
        }

        // Only the horizontal direction of the agent's velocity is used for the angle, while Speed
        // below takes the raw magnitude.
        Vector3 agentVelocity = ai.GetComponent<NavMeshAgent>().velocity;

        agentVelocity.y = 0;
        agentVelocity.Normalize();

        Vector3 moveDirection = transform.forward;
        moveDirection.y = 0;
        moveDirection.Normalize();

        // Exponential smoothing: each frame keeps 90 percent of the old value and adds 10 percent
        // of the current direction.
        smoothAgentVelocity *= 0.9f;
        smoothAgentVelocity += agentVelocity * 0.1f;

        Debug.DrawRay(transform.position, moveDirection * 10, Color.cyan);
        Debug.DrawRay(transform.position, smoothAgentVelocity * 10, Color.yellow);

        // The unsigned angle between movement and facing is given a sign by the side the smoothed
        // velocity lies on. Moving straight to the right of the facing gives a cross product y of
        // -1 once smoothing catches up, so the angle is -90. A stopped agent gives 0.
        var angle = Vector3.Angle(agentVelocity, moveDirection) * Mathf.Sign(Vector3.Cross(smoothAgentVelocity, moveDirection).y);
        animator.SetFloat("AimMoveAngle", angle);
        animator.SetFloat("Speed", ai.GetComponent<NavMeshAgent>().velocity.magnitude);
    }

    private void FindWeaponParts()
    {
        // Civilians carry no weapon, so no gun is looked up for them.
        if (ai.EnemyTypeSelector == SimpleAIEnemyTypeSelection.Civilian)
        {
            return;
        }

        // Runs once: the AI's weapon is reparented to the right hand with zero local offset and
        // rotation, and capsule bodies turn it 90 degrees about x.
        if (gun == null)
        {
            gun = ai.weapon.gameObject;

            gun.transform.parent = rightHand.transform;
            Vector3 pos = new Vector3(0, 0, 0);
            Quaternion rot = new Quaternion();

            gun.transform.localPosition = pos;
            gun.transform.localRotation = rot;

            if (capsuleMode)
            {
                gun.transform.localRotation = Quaternion.Euler(90, 0, 0);
            }
        }

        // The Handle child is looked up by name every frame until it exists, because the hand IK
        // needs it.
        if (handle == null && gun.transform.Find("Handle") != null)
        {
            handle = gun.transform.Find("Handle").gameObject;
        }
    }

    private void UpdateBodyRotation()
    {
        // This runs after Update each frame and copies the agent's position, so the body follows
        // the nav agent whatever the animation does.
        transform.position = agent.transform.position;

        Vector3 lookDirection;
        // Faces the action focus while it is visible and otherwise the direction of travel.
        // Copying the body's own height into the target keeps the rotation to yaw only.
        if (ai.CanSeeCurrentActionFocus())
        {
            lookDirection = ai.ActionFocus.position;
        }
        else
        {
            lookDirection = transform.position + agent.velocity;
        }
        lookDirection.y = transform.position.y;

        transform.LookAt(lookDirection);  
    }

    private void LateUpdate()
    {
        UpdateBodyRotation();
    }

    [ShowInDebug]
    bool GunfightMode;
    private void ScrapInfoFromMind()
    {
        // Gunfight mode, which enables hand IK, holds only while a Gunman-type AI is Aware.
        if (ai.BehaviourType == SimpleAIBehaviourType.Gunman &&
            ai.AlertLevel == SimpleAIAlertLevel.Aware)
        {
            GunfightMode = true;
        }
        else
        {
            GunfightMode = false;
        }

        // This runs every frame while the AI is dead, keeping the ragdoll on and the animator off.
        // The bullet kick is applied once because AddBulletImpact clears its data, and the early
        // return leaves wasStunned unchanged.
        if (ai.IsDead && !capsuleMode)
        {
            GetComponent<Biped>().EnableRagdoll();
            GunfightMode = false;
            GetComponent<Biped>().animator.enabled = false;
            AddBulletImpact();
            return;
        }

        if (ai.IsDead && capsuleMode)
        {
            // A capsule body has no ragdoll, so the whole parent object is destroyed on death.
            DestroyImmediate(transform.parent.gameObject);
        }

        // wasStunned holds last frame's stun state, so this runs only on the frame a stun begins.
        // The nav agent stays disabled and the enemy layers read DeadEnemies while the ragdoll is
        // down.
        if (ai.IsStunned() && !wasStunned && !capsuleMode)
        {
            GetComponent<Biped>().EnableRagdoll();
            GunfightMode = false;
            GetComponent<Biped>().animator.enabled = false;
            AddStunImpact();

            agent.enabled = false;

            ChangeLayerToDead();
        }

        // Recovery starts when stun progress drops below 0.7 after a ragdolled stun. The animator
        // check keeps it from repeating, and the agent and layers are restored.
        if (ai.GetStunProgress() < 0.7f && wasStunned && !capsuleMode && GetComponent<Biped>().animator.enabled == false)
        {
            GetComponent<Biped>().GetUp();
            GetComponent<Biped>().animator.enabled = true;

            agent.enabled = true;

            ChangeLayerToAlive();
        }

        wasStunned = ai.IsStunned();
    }

    bool movedToBody = false;
    bool capsuleMode = false;
    bool wasStunned = false;
    Vector3 smoothAgentVelocity;
    SimpleAIBulletAbsorber bulletAbsorber;
    /// <summary>
    /// Tracks only the T-key debug toggle, not ragdolls caused by death or stun.
    /// </summary>
    bool ragdollEnabled = false;

    /// <summary>
    /// Applies the stored bullet hit as an impulse on the Rigidbody of the struck part's target.
    /// Because the velocity is normalized, the force depends only on punchingPower: a power of 1
    /// gives an impulse of 2000 at the contact point.
    /// </summary>
    private void AddBulletImpact()
    {
        SimpleKickParameters data = GetComponent<SimpleAIBulletAbsorber>().bulletImpactInfo;

        if (data == null)
            return;

        Vector3 kickPower = data.relativeVelocity.normalized * data.punchingPower * 2000;

        data.ragdollSource.target.GetComponent<Rigidbody>().AddForceAtPosition(kickPower, data.kickPoint, ForceMode.Impulse);
        Debug.Log("kickpower: " + kickPower.magnitude);

        // Clearing the stored hit makes the kick happen once, even though this is called every
        // frame while dead.
        GetComponent<SimpleAIBulletAbsorber>().bulletImpactInfo = null;
    }

    /// <summary>
    /// Sets the hand IK weights to zero and pushes the struck part's target Rigidbody with the
    /// stored stun hit. Here the velocity is not normalized, so a relative velocity of 5 with power
    /// 1 gives an impulse of 20.
    /// </summary>
    private void AddStunImpact()
    {
        animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 0);
        animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 0);

        SimpleKickParameters data = GetComponent<SimpleAIBulletAbsorber>().stunImpactInfo;

        if (data == null)
            return;

        Vector3 kickPower = data.relativeVelocity * data.punchingPower * 4;

        data.ragdollSource.target.GetComponent<Rigidbody>().AddForceAtPosition(kickPower, data.kickPoint, ForceMode.Impulse);

        data = null;
    }

    /// <summary>
    /// Pressing T toggles the ragdoll and animator by hand, with gunfight mode on while animated.
    /// </summary>
    private void DebugStuff()
    {
        if (Input.GetKeyDown(KeyCode.T))
        {
            if (ragdollEnabled)
            {
                GetComponent<Biped>().DisableRagdoll(DisableRagdollMode.AllBody);
                GunfightMode = true;
                GetComponent<Biped>().animator.enabled = true;
            }
            else
            {
                GetComponent<Biped>().EnableRagdoll();
                GunfightMode = false;
                GetComponent<Biped>().animator.enabled = false;
            }
            ragdollEnabled = !ragdollEnabled;
        }
    }

    /// <summary>
    /// Walks every transform under the parent, including the parent itself, and moves only those on
    /// the Enemies layer to DeadEnemies. Other layers are untouched, and ChangeLayerToAlive
    /// reverses the swap.
    /// </summary>
    private void ChangeLayerToDead()
    {
        foreach (Transform m in transform.parent.GetComponentsInChildren<Transform>())
        {
            if (m.gameObject.layer == LayerMask.NameToLayer("Enemies"))
            {
                m.gameObject.layer = LayerMask.NameToLayer("DeadEnemies");
            }
        }
    }

    private void ChangeLayerToAlive()
    {
        foreach (Transform m in transform.parent.GetComponentsInChildren<Transform>())
        {
            if (m.gameObject.layer == LayerMask.NameToLayer("DeadEnemies"))
            {
                m.gameObject.layer = LayerMask.NameToLayer("Enemies");
            }
        }
    }
}

/// <summary>
/// Carries one hit from a collision callback to SimpleAIBulletAbsorber, where
/// SimpleAIAnimationController later reads it to push the ragdoll.
/// </summary>
public class SimpleKickParameters
{
    public Rigidbody kickElement;
    public Vector3 kickPoint;
    public Vector3 relativeVelocity;
    public Vector3 initialKickElementPosition;
    public float punchingPower;

    public Collision collisionInfo;
    public MimicBodyPart ragdollSource;
}
