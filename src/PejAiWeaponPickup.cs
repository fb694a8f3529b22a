using UnityEngine;

/// <summary>
/// Marks a melee-weapon pickup that enemies may pick up, with the grip and blade points and the
/// reach the enemy's weapon copies from it.
/// </summary>
public class PejAiWeaponPickup : MonoBehaviour
{
    public Transform LeftHandGrip;
    public Transform DamageRaycastStart;
    public Transform DamageRaycastEnd;
    public float AttackDistance = 1.5f;
}
