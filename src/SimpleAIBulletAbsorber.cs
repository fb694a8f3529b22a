/*
 * Receives hits for one enemy body and turns them into actions on the SimpleAIEnemy found on the
 * sibling object named Mind. Bullet hits, from its own collisions or from body-part forwarders, go
 * through OnBulletEnter. That stores the hit for SimpleAIAnimationController to apply as a ragdoll
 * kick and kills the owner. Takedowns stun and katana hits kill, both after the owner drops its
 * weapon, and object hits stun while storing the impact for the stun push.
 */
using UnityEngine;

public class SimpleAIBulletAbsorber : MonoBehaviour
{
    SimpleAIEnemy owner;

	// Use this for initialization
	void Start ()
    {
        // Requires a parent with a child named Mind that holds SimpleAIEnemy, because every
        // reaction below goes through this owner.
        owner = transform.parent.Find("Mind").GetComponent<SimpleAIEnemy>();
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    [HideInInspector]
    public SimpleKickParameters bulletImpactInfo;

    [HideInInspector]
    public SimpleKickParameters stunImpactInfo;

    /// <summary>
    /// The hit is stored before any check, so even a bullet whose name starts with Enemy replaces
    /// the stored impact. Such a bullet is only destroyed, while any other bullet kills the owner
    /// and is destroyed.
    /// </summary>
    internal void OnBulletEnter(SimpleKickParameters col)
    {
        bulletImpactInfo = col;

        Bullet bullet = col.collisionInfo.gameObject.GetComponent<Bullet>();
        if (bullet != null)
        {
            if (bullet.name.Substring(0, "Enemy".Length) != "Enemy")
            {
                owner.Kill();
                Destroy(bullet.gameObject);
            }
            else
            {
                Destroy(bullet.gameObject);
            }
        }
    }

    /// <summary>
    /// Enter, stay and exit all report a bullet the same way, so it is handled on whichever
    /// callback sees it first.
    /// </summary>
    private void OnCollisionStay(Collision col)
    {
        Bullet bullet = col.gameObject.GetComponent<Bullet>();
        if (bullet != null)
        {
            if (bullet.name.Substring(0, "Enemy".Length) != "Enemy")
            {
                OnBulletEnter(new SimpleKickParameters
                {
                    collisionInfo = col,
                    kickPoint = col.contacts[0].point,
                    relativeVelocity = col.relativeVelocity,
                    kickElement = GetComponent<Rigidbody>(),
                    punchingPower = bullet.punchingPower,
                    ragdollSource = GetComponent<MimicBodyPart>()
                });
            }
        }
    }

    private void OnCollisionEnter(Collision col)
    {
        Bullet bullet = col.gameObject.GetComponent<Bullet>();
        if (bullet != null)
        {
            if (bullet.name.Substring(0, "Enemy".Length) != "Enemy")
            {
                OnBulletEnter(new SimpleKickParameters
                {
                    collisionInfo = col,
                    kickPoint = col.contacts[0].point,
                    relativeVelocity = col.relativeVelocity,
                    kickElement = GetComponent<Rigidbody>(),
                    punchingPower = bullet.punchingPower,
                    ragdollSource = GetComponent<MimicBodyPart>()
                });
            }
        }
    }

    private void OnCollisionExit(Collision col)
    {
        Bullet bullet = col.gameObject.GetComponent<Bullet>();
        if (bullet != null)
        {
            if (bullet.name.Substring(0, "Enemy".Length) != "Enemy")
            {
                OnBulletEnter(new SimpleKickParameters
                {
                    collisionInfo = col,
                    kickPoint = col.contacts[0].point,
                    relativeVelocity = col.relativeVelocity,
                    kickElement = GetComponent<Rigidbody>(),
                    punchingPower = bullet.punchingPower,
                    ragdollSource = GetComponent<MimicBodyPart>()
                });
            }
        }
    }

    /// <summary>
    /// The weapon is dropped before the owner is stunned toward pushDirection.
    /// </summary>
    public void OnTakedown(Vector3 pushDirection)
    {
        owner.DropWeapon();
        owner.Stun(pushDirection);
    }

    public void OnKatana(Vector3 pushDirection)
    {
        owner.DropWeapon();
        owner.Kill();
    }
    /// <summary>
    /// These match the entry points on body parts, so callers can hit either component.
    /// </summary>
    public void TakeDownAttackReaction(Vector3 pushDirection)
    {
        OnTakedown(pushDirection);
    }

    public void KatanaAttackReaction(Vector3 pushDirection)
    {
        OnKatana(pushDirection);
    }

    /// <summary>
    /// Stores the hit as stunImpactInfo before stunning, so the animation controller can push the
    /// ragdoll when the stun starts. The stun direction is the first contact's normal.
    /// </summary>
    public void ObjectHitReaction(SimpleKickParameters col)
    {
        owner.DropWeapon();
        stunImpactInfo = col;
        owner.Stun(col.collisionInfo.contacts[0].normal);
    }
}
