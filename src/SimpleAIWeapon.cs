/*
 * Base enemy weapon that handles attack timing and dropping. CurrentAttackDelay counts down every
 * frame, the weapon is ready once it falls below zero, and each Attack restarts it. Subclasses can
 * override Attack and Drop; the base Drop leaves a pickup under Folders.Pickups at the weapon's
 * position and rotation.
 */
using System;
using UnityEngine;

public class SimpleAIWeapon : MonoBehaviour {

    public SimpleAIEnemy owner;
    /// <summary>
    /// Can also be overwritten from outside through SimpleAIEnemy.SetWeaponAttackDelay.
    /// </summary>
    public float CurrentAttackDelay;
    public float AttackDelay;
    public GameObject pickupPrefab;
    public Transform handle;
    [ShowInDebug]
    public Vector3 ShootDirection;
    /// <summary>
    /// Used as the bullet speed by the owner's predictive aim.
    /// </summary>
    public float projectileSpeed = 28f;
    [ShowInDebug]
    public Transform BulletSpawnPoint;
    [ShowInDebug]
    public bool ShootHappened;

    public float PositionOffsetY;

    // Use this for initialization
    void Start () {
        handle = transform.Find("Handle");
        BulletSpawnPoint = transform.Find("BulletSpawnPoint");
        ResetAttackDelay();
    }
	
	// Update is called once per frame
	void Update () {
        CurrentAttackDelay -= Time.deltaTime;
    }

    public virtual void Attack()
    {
        ResetAttackDelay();
    }

    protected bool IsWeaponReady()
    {
        return CurrentAttackDelay < 0f;
    }

    protected void ResetAttackDelay()
    {
        // Adds up to 10% jitter: an AttackDelay of 1 gives a new delay between 1 and 1.1 s.
        CurrentAttackDelay = AttackDelay + UnityEngine.Random.Range(0f, AttackDelay/10f);
    }

    public virtual void Drop()
    {
        if (pickupPrefab != null)
        {
           GameObject go = Instantiate(pickupPrefab, transform.position, transform.rotation);
            go.transform.parent = Folders.Pickups;
        }
    }
}
