using UnityEngine;

/// <summary>
/// Melee weapon that kills the player on close, frontal contact, checked every frame rather than
/// per attack.
/// </summary>
public class SimpleAIWeaponMelee : SimpleAIWeapon 
{
    GameObject player;
    public float KillingRange;
    public float DeadlyAngle;
    // Use this for initialization
    void Start () 
    {
        // Get Player gameObject
        player = GameObject.FindWithTag("Player");
    }
    void OnTriggerEnter(Collider col)
    {
    }

    // Update is called once per frame
    void Update () 
    {		
        CheckPlayerProximity();
    }

    // Check distance to player and current deadly angle
    void CheckPlayerProximity()
    {
        // check player_distance
        // if player in the deadly angle
        if (DistanceToPlayer() < 0.7f && IsPlayerInFrontOfFists())
        {
            // Kill fires every frame while the player stays in range; Kill must tolerate repeat
            // calls.
            player.GetComponent<PlayerActions>().Kill(transform.position, false);
        }
    }

    float DistanceToPlayer()
    {
        return Vector3.Distance(player.transform.position, this.transform.position);
    }


    /// <summary>
    /// True when the player lies within DeadlyAngle degrees of forward; for example, DeadlyAngle 45
    /// gives a 90-degree cone.
    /// </summary>
    bool IsPlayerInFrontOfFists()
    {
        return Vector3.Angle(player.transform.position - transform.position, transform.forward) < DeadlyAngle;
    }
}
