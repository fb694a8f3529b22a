using System.Linq;
using UnityEngine;

/// <summary>
/// Sits on a child of the melee weapon and forwards collisions to the MeleeWeapon found on its
/// parent.
/// </summary>
public class MeleeWeaponHitbox : MonoBehaviour
{
    public MeleeWeapon weapon;

    void Awake()
    {
        weapon = transform.parent.GetComponent<MeleeWeapon>();
    }

    /// <summary>
    /// Hits register when contact begins, so every touch is reported to the weapon before any glass
    /// check.
    /// </summary>
    void OnCollisionEnter(Collision col)
    {
        weapon.Hit(col);

        if (weapon.breakGlass &&
            col.gameObject.GetComponent<BreakGlass>() != null &&
            col.contacts.Count() > 0)
        {
            var dr = -1f;
            var hitToWeapon = transform.position - col.transform.position;
            var colRight = col.transform.right;
            // The sign of this dot product tells which side of the pane the weapon is on, and the
            // break direction is flipped to match.
            if (Vector3.Dot(hitToWeapon, colRight) < 0f)
            {
                dr = -dr;
            }
            weapon.BreakGlass(col, -transform.right, -transform.up, col.gameObject.transform.right * dr);
        }
    }
}
