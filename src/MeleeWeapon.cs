/*
 * Shared base for melee weapons. Awake finds the Animator, the collider of a MeleeWeaponHitbox
 * child if there is one, and three impact particle prefabs. Attack only records the last ray and
 * mask; subclasses do the hitting, either by spawning an attacking-plane prefab set up with this
 * weapon or by passing collisions to Hit and BreakGlass. The AttackAnimation methods bracket a
 * swing: Start slows time and enables the trail, LethalEnd disables the trail, and End sets
 * forceAnimationEnd so Update clears the isAttacking flag that Swing set.
 */
using System;
using System.Linq;
using UnityEngine;
using ExtensionMethods;
using Assets.Scripts.Utilities;

public abstract class MeleeWeapon : Weapon
{
	[Header("MeleeWeapon")]
    protected Collider hitbox;
    protected Animator animator;
    protected bool forceAnimationEnd = false;

    [SerializeField] protected AudioClip SFXHit;

    protected MeleeTrailBuilder trail;
    protected GameObject particlesMetal;
    protected GameObject particlesGlass;
    protected GameObject particlesWall;

    protected GameObject attackingPlane;
    /// <summary>
    /// Range is the reach along the view ray, width is the span across the camera's right axis, and
    /// angle is that span's roll around the view direction, in degrees.
    /// </summary>
    public float attackingPlaneRange;
    public float attackingPlaneWidth;
    public float attackingPlaneHeight;
    public float attackingPlaneAngle;

    /// <summary>
    /// Katana plays its attack animation only while this is zero or less.
    /// </summary>
    protected float reAttackTimer = 0.0f;
    public float force = 10.0f;

    protected Ray lastAttackRay;
    protected LayerMask lastLayerMask;
    public bool breakGlass = true;

    protected override void Awake()
    {
        base.Awake();
        animator = this.GetComponent<Animator>();
        MeleeWeaponHitbox hitboxScript = GetComponentInChildren<MeleeWeaponHitbox>();
        if (hitboxScript != null)
            hitbox = hitboxScript.GetComponent<Collider>();
        particlesMetal = Resources.Load("Prefabs/Particles/Katana Sparks") as GameObject;
        particlesGlass = Resources.Load("Prefabs/Particles/Glass Cut") as GameObject;
        particlesWall = Resources.Load("Prefabs/Particles/testWall") as GameObject;
    }

    protected override void Update()
    {
        base.Update();
        // Keeps clearing isAttacking every frame until the animator reports it false, then stops.
        if (forceAnimationEnd)
        {
            animator.SetBool("isAttacking", false);
            if (animator.GetBool("isAttacking") == false)
                forceAnimationEnd = false;
        }
    }

    public override void Attack(Ray ray, LayerMask mask)
    {
        lastAttackRay = ray;
        lastLayerMask = mask;
    }

    /// <summary>
    /// Destroys the previous plane so only one exists, spawns a new one at the camera pose under
    /// this weapon, and hands this weapon to the AttackingPlane on its first child.
    /// </summary>
    protected void AttackWithPlane()
    {
        Transform camT = CameraManager.Instance.StandardCameraTransform;
        if (attackingPlane != null)
        {
            Destroy(attackingPlane);
        }
        attackingPlane = Instantiate(Resources.Load("Prefabs/Weapons/AttackingPlane") as GameObject, camT.position, camT.rotation) as GameObject;
        if (attackingPlane != null)
        {
            attackingPlane.transform.parent = this.transform;
            attackingPlane.transform.GetChild(0).gameObject.GetComponent<AttackingPlane>().Setup(this);
        }
    }

    public virtual void AttackGameObject(GameObject g, Vector3 point, GameObject planeGameObject)
    {
        
    }

    public virtual void Hit(Collision col)
    {
        // Uses only the first contact. The target gets an impulse of length 1 along the hitbox's
        // direction of motion, whatever the hitbox's speed.
        if (col.contacts.Count() > 0)
        {
            ContactPoint contact = col.contacts[0];
            if (col.gameObject.GetComponent<Rigidbody>() != null)
            {
                col.gameObject.GetComponent<Rigidbody>().AddForceAtPosition(hitbox.GetComponent<Rigidbody>().velocity.normalized, col.contacts[0].point, ForceMode.Impulse);
                Debug.DrawRay(col.contacts[0].point, hitbox.GetComponent<Rigidbody>().velocity * 10, Color.magenta, 5);
            }

            if (col.gameObject.GetComponent<Renderer>() != null)
            {
                string s = StringTools.PrepareMaterialName(col.gameObject.GetComponent<Renderer>().material.name);
                GameObject particles;
                // Chooses particles by the prepared material name: the glass material gets glass
                // particles, two names get metal sparks, Concrete gets wall particles, and any
                // other name gets none.
                switch (s)
                {
                    case "TestMat_Glass_Diamond":
                        particles = particlesGlass;
                        break;
                    case "BulletMaterial":
                        particles = particlesMetal;
                        break;
                    case "Material #37":
                        particles = particlesMetal;
                        break;
                    case "Concrete":
                        particles = particlesWall;
                        break;
                    default:
                        particles = null;
                        break;
                }

                if (particles != null)
                {
                    // Rotated so the prefab's down axis points along the contact normal, and
                    // removed after 0.5 s.
                    GameObject particlesInstance = Instantiate(particles, contact.point, Quaternion.FromToRotation(Vector3.down, contact.normal)) as GameObject;
                    Destroy(particlesInstance, 0.5f);
                }
            }
        }
    }

    protected void Swing()
    {
        animator.SetBool("isAttacking", true);
    }

    public virtual void BreakGlass(Collision col, Vector3 normal, Vector3 direction, Vector3 forward)
    {
        // The glass breaks only if the object has a BreakGlass component; the debug plane is drawn
        // either way.
        BreakGlass breakGlass = col.gameObject.GetComponent<BreakGlass>();
        if (breakGlass != null)
        {
            breakGlass.Break();
            breakGlass.InitPlanarScattering(col.contacts[0].point, normal, direction, forward);
        }

        MainDebug.DrawPlane(col.contacts[0].point, normal);
    }

    public virtual Vector3 GetPushDirection()
    {
        return base.transform.forward;
    }

    public void SetTrail (MeleeTrailBuilder t)
    {
        this.trail = t;
    }

    private void AttackAnimationStart()
    {
        // Requires SetTrail to have been called, since trail is used without a null check.
        attackTimeShifter.CurrentTimeModifier = 0.1f;
        trail.isActive = true;

    }

    private void AttackAnimationLethalEnd()
    {
        trail.isActive = false;
    }

    private void AttackAnimationEnd()
    {
        forceAnimationEnd = true;
        attackTimeShifter.CurrentTimeModifier = 0.0f;
    }
}
