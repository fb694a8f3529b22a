using UnityEngine;

/// <summary>
/// The swing volume a melee weapon spawns in front of the camera: whatever it touches is handed to
/// the weapon.
/// </summary>
public class AttackingPlane : MonoBehaviour
{
    private MeleeWeapon weapon;

    public void Setup(MeleeWeapon weapon)
    {
        this.weapon = weapon;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (weapon != null)
            weapon.AttackGameObject(other.gameObject, other.bounds.ClosestPoint(transform.position), gameObject);
    }
}
