/*
 * Katana lying in the world or stuck in an enemy, handled as a pickup. A collision with something
 * on the Bullets layer shatters it. Hits against Environment play random bounce clips until a hit
 * comes in below 0.8 units per second; that hit plays the final clip and silences further bounces
 * until the next Pickup call. When the player or an enemy picks it up, it removes the joint that
 * holds it and, 0.3 s later, shatters the attached BodyPart, giving the pieces that part's
 * velocity.
 */
using Assets.Scripts.Utilities;
using System;
using System.Collections.Generic;
using UnityEngine;

public class KatanaPickup : GunPickup
{
    public GameObject BodyPart;
    public FixedJoint FixedJoint;

    private Rigidbody rigidbody;
    private List<GameObject> katanaBounceClips = new List<GameObject>();
    private GameObject katanaBounceLast;
    /// <summary>
    /// Set once the final bounce clip has played; Pickup clears it.
    /// </summary>
    private bool onTheGround;
    private bool slowedDown;

    void Awake()
    {
    }

    public override void Start()
    {
        base.Start();

        katanaBounceClips.Add(AudioManager.AudioClipsGameObjects["Sounds/katana_bounce_1"]);
        katanaBounceClips.Add(AudioManager.AudioClipsGameObjects["Sounds/katana_bounce_2"]);
        katanaBounceClips.Add(AudioManager.AudioClipsGameObjects["Sounds/katana_bounce_3"]);
        katanaBounceLast = AudioManager.AudioClipsGameObjects["Sounds/katana_bounce_last"];
    }

    /// <summary>
    /// Only the first call has an effect, because slowedDown is never cleared. It cuts linear
    /// velocity to 10% and angular velocity to 50%; for example, 20 units per second becomes 2.
    /// </summary>
    public void SlowDown()
    {
        if (!slowedDown)
        {
            if (rigidbody == null)
            {
                rigidbody = gameObject.GetComponent<Rigidbody>();
            }
            if (rigidbody != null)
            {
                rigidbody.velocity = rigidbody.velocity * 0.1f;
                rigidbody.angularVelocity = rigidbody.angularVelocity * 0.5f;
            }
            slowedDown = true;
        }
    }

    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.layer == LayerMask.NameToLayer("Bullets"))
        {
            Shatter();
        }
        if (col.gameObject.layer == LayerMask.NameToLayer("Environment"))
        {
            if (rigidbody == null)
            {
                rigidbody = gameObject.GetComponent<Rigidbody>();
            }
            // Velocity here is measured after the collision; the slow-impact branch fires at most
            // once per landing.
            if (rigidbody.velocity.magnitude < 0.8f
                && onTheGround == false)
            {
                AudioManager.Instance.PlaySound(katanaBounceLast, col.contacts[0].point, 0, 128);
                onTheGround = true;
            }
            else if (onTheGround == false)
            {
                AudioManager.Instance.PlaySound(katanaBounceClips[UnityEngine.Random.Range(0, katanaBounceClips.Count)], col.contacts[0].point, 0, 128);
            }
        }
    }

    override protected int GetPickupLayer()
    {
        return LayerMask.NameToLayer("KatanaPickup");
    }

    public void DisablePhysics(bool isKinematic = true, bool disableInterpolation = true)
    {
        Rigidbody rb = gameObject.GetComponent<Rigidbody>();
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        rb.isKinematic = isKinematic;
        if (disableInterpolation)
            rb.interpolation = RigidbodyInterpolation.None;
    }

    /// <summary>
    /// onTheGround is cleared even when the base pickup fails.
    /// </summary>
    public override bool Pickup()
    {
        bool result = base.Pickup();
        if (result)
        {
            // The body part shatters 0.3 s later; the joint is destroyed immediately so the katana
            // comes free.
            DelayedInvokeMarshal.Instance.Enqueue(this.ShatterBodyPart, 0.3f);
            if (FixedJoint != null)
            {
                Destroy(FixedJoint);
                FixedJoint = null;
            }
        }
        onTheGround = false;
        return result;
    }

    public override void OnEnemyPickup()
    {
        DelayedInvokeMarshal.Instance.Enqueue(this.ShatterBodyPart, 0.3f);
        if (FixedJoint != null)
        {
            Destroy(FixedJoint);
            FixedJoint = null;
        }
    }

    /// <summary>
    /// For an armored part, the armor is broken off first, then the part is shattered. Every piece
    /// from both passes inherits the original part's linear and angular velocity.
    /// </summary>
    public void ShatterBodyPart()
    {
        if (BodyPart != null)
        {
            BriraroAiBodyPart b = BodyPart.GetComponent<BriraroAiBodyPart>();
            if (b != null)
            {
                Rigidbody rigidbody = BodyPart.GetComponent<Rigidbody>();

                List<GameObject> pieces = new List<GameObject>();
                if (b.BodyPartMeshCutter.IsArmored)
                {
                    pieces = b.BodyPartMeshCutter.RemoveBodyPart(BodyPartMeshCutter.CutMode.BreakArmor, false, true, 0);
                }
                List<GameObject> pieces2 = b.BodyPartMeshCutter.RemoveBodyPart(BodyPartMeshCutter.CutMode.Shatter, false, true, 0);
                pieces2.AddRange(pieces);
                for (int j = 0; j < pieces2.Count; j++)
                {
                    Rigidbody partRB = pieces2[j].GetComponent<Rigidbody>();
                    partRB.velocity = rigidbody.velocity;
                    partRB.angularVelocity = rigidbody.angularVelocity;
                }
            }
        }
    }

    /// <summary>
    /// Moves the whole hierarchy to the KatanaPickup layer, then puts the KatanaThrow child back on
    /// Pickups; this order matters because the recursive call would overwrite the child's layer.
    /// </summary>
    public override void DetachFromEnemy()
    {
        base.DetachFromEnemy();

        ExtensionMethods.ExtensionMethods.SetLayerRecursively(this.gameObject, LayerMask.NameToLayer("KatanaPickup"));
        GetComponentInChildren<KatanaThrow>().gameObject.layer = LayerMask.NameToLayer("Pickups");
    }
}
