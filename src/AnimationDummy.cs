/*
 * Links an animated object to the Weapon on itself or on its nearest ancestor. On Start it
 * registers its Animator with that weapon and can offer its transform as the throwaway spawn
 * point; if no weapon is found, it removes this component. SpawnThrowAway and SpawnShell forward
 * their calls to the weapon.
 */
using UnityEngine;

public class AnimationDummy : MonoBehaviour
{

    private Weapon parentWeapon;
    public bool GivesThrowawaySpawnTransform = false;

    // Use this for initialization
    void Start()
    {
        parentWeapon = GetParentWeapon();
        if (parentWeapon != null)
        {
            parentWeapon.RegisterAnimationController(gameObject.GetComponent<Animator>());
            if (GivesThrowawaySpawnTransform)
            {
                parentWeapon.throwAwaySpawnTransform = this.transform;
            }
        }
        else
        {
            Destroy(this);
        }
    }


    private Weapon GetParentWeapon()
    {
        Transform parent = this.transform;
        while (parent.GetComponent<Weapon>() == null)
        {
            if (parent.parent != null)
            {
                parent = parent.parent;
            }
            else
            {
                return null;
            }
        }
        return parent.gameObject.GetComponent<Weapon>();
    }

    public void SpawnThrowAway()
    {
        parentWeapon.SpawnThrowAway();
    }

    public void SpawnShell()
    {
        parentWeapon.SpawnShell();
    }
}
