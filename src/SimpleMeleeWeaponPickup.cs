/*
 * Ground item for the simple melee weapon: it holds the attack values SimpleMeleeWeapon.Pickup
 * copies and the shard chunks found in its hierarchy. Awake fills in default prefabs and enemy
 * pickability, Start tunes or records rigidbody settings, and shattering prepares every chunk
 * before the base shatter. EnableColliders switches between the item's own colliders and the chunk
 * colliders according to UseChunksColliders.
 */
using System.Collections.Generic;
using UnityEngine;

public class SimpleMeleeWeaponPickup : ThrowableItem
{
    [Header("Simple Melee Weapon")]
    public bool UseChunksColliders;
    public MeshRenderer DefaultMeshRenderer;

    [Header("Default Attack Parameters")]
    public ShardsChunk.AttackMode attackMode;
    public ShardsChunk.DamageMode damageMode;

    [Header("Default Throw Parameters")]
    public ShardsChunk.DamageMode thorwDamageMode;

    /// <summary>
    /// SimpleMeleeWeapon.Pickup copies attackRange, attackDuration, attackDelay,
    /// AttackTimeShiftDurationAmount and PushDirection; the weapon takes its container poses from
    /// the chunks.
    /// </summary>
    [Header("Default Attack Animation")]
    public float attackRange = 1f;
    public float attackDuration = 1f;
    /// <summary>
    /// The return swing lasts attackDelay minus attackDuration, so with both at the default 1 it
    /// takes no time.
    /// </summary>
    public float attackDelay = 1f;
    public Vector2 AttackTimeShiftDurationAmount = Vector2.one;
    public Vector3 ContainerDefaultRotationEuler;
    public Vector3 ContainerDefaultPosition;
    public Vector3 ContainerAttackRotationEuler;
    public Vector3 ContainerAttackPosition;
    public Vector3 PushDirection = Vector3.forward;

    [Header("Default Explosion Parameters")]
    public float ShardLinearVelocity = 5f;
    public float ShardAngularVelocity = 10f;

    public bool IsDamaged { get; set; }
    public List<GameObject> Hands = new List<GameObject>();
    public List<ShardsChunk> ShardsChunks = new List<ShardsChunk>();

    public override void Awake()
    {
        base.Awake();

        if (gunPrefab == null)
        {
            gunPrefab = Resources.Load("Prefabs/Weapons/SimpleMeleeWeapon") as GameObject;
        }

        shatteredInstance.SetActive(true);
        // Collects chunks from the whole item, including inactive ones, while the shattered
        // instance is briefly active.
        gameObject.GetComponentsInChildren<ShardsChunk>(true, ShardsChunks);
        shatteredInstance.SetActive(false);

        // Only items that also carry a PejAiWeaponPickup can be picked up by enemies.
        if (GetComponent<PejAiWeaponPickup>() != null)
        {
            unpickableByEnemy = false;
            if (enemyGunPrefab == null)
            {
                enemyGunPrefab = Resources.Load("Prefabs/Weapons/MeleeWeaponPejAiWeapon") as GameObject;
            }
        }
        else
        {
            unpickableByEnemy = true;
        }
    }

    public override void Start()
    {
        base.Start();

        var rigidBody = GetComponent<Rigidbody>();
        if (rigidBody != null)
        {
            rigidBody.mass = 2f;
            rigidBody.drag = 0.3f;
            rigidBody.angularDrag = 0.005f;
            rigidBody.interpolation = RigidbodyInterpolation.Interpolate;
        }
        else
        {
            // Without a rigidbody the values are kept as a definition, with lower mass and higher
            // angular drag than above.
            rigidBodyDefinition = new RigidBodyDefinition()
            {
                Mass = 1.5f,
                Drag = 0.3f,
                AngularDrag = 0.05f
            };
        }
    }

    protected override void ShatterInternal(Vector3 origin)
    {
        for (int i = 0; i < ShardsChunks.Count; i++)
        {
            ShardsChunks[i].PrepareToShatter();
        }

        base.ShatterInternal(origin);
    }

    public override void EnableColliders()
    {
        // One set is enabled and the other disabled: the item's own colliders or those of its
        // chunks.
        Collider[] parentColliders = gameObject.GetComponents<Collider>();

        if (UseChunksColliders)
        {
            for (int i = 0; i < parentColliders.Length; i++)
            {
                parentColliders[i].enabled = false;
            }

            for (int i = 0; i < ShardsChunks.Count; i++)
            {
                ShardsChunks[i].collider.enabled = true;
            }
        }
        else
        {
            for (int i = 0; i < parentColliders.Length; i++)
            {
                parentColliders[i].enabled = true;
            }

            for (int i = 0; i < ShardsChunks.Count; i++)
            {
                ShardsChunks[i].collider.enabled = false;
            }
        }
    }

        public MeshRenderer GetMeshRenderer()
        {
            // Falls back from this object's renderer to the first child renderer, then to
            // DefaultMeshRenderer.
            var meshRenderer = gameObject.GetComponent<MeshRenderer>();
            if (meshRenderer == null)
            {
                meshRenderer = gameObject.GetComponentInChildren<MeshRenderer>();
                if (meshRenderer == null)
                {
                    meshRenderer = DefaultMeshRenderer;
                }
            }

            return meshRenderer;
        }
    }
