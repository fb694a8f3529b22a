/*
 * Weapon whose attack, when ready, starts a time shift and a sound. Update then pushes nearby
 * rigidbodies outward every frame for a short window.
 */
using UnityEngine;

public class ForceShieldWeapon : Weapon
{
    protected override void Awake()
    {
        base.Awake();
    }

    public override void Attack(Ray ray, LayerMask mask)
    {
        if (isWeaponReady())
        {
            lastAttackTime = Time.time;
            SpeedupWeaponDraw();
            TimeControl.GetNewSimplifiedTimeShifter(attackTimeShiftDurationAmount.x, attackTimeShiftDurationAmount.y);
			AudioManager.Instance.PlayClip(SFXAttack, GameObject.FindWithTag("Player").transform.position, 1, AudioManager.Instance.mixerSfxEnvironment, 128);
        }
    }

    protected override void Update()
    {
        // For 0.2 s after lastAttackTime, every rigidbody within 5 m gets a 0.05 impulse away from
        // the weapon. The larger 15 m radius sets how the impulse falls off with distance.
        if (Time.time - lastAttackTime < ForceAddingDuration)
            ForceHit();
        base.Update();
    }

    private void ForceHit()
    {
        var cols = Physics.OverlapSphere(transform.position, 5f);
        for (int i = 0; i < cols.Length; i++)
        {
            if (cols[i].GetComponent<Rigidbody>() != null)
                cols[i].GetComponent<Rigidbody>().AddExplosionForce(.05f, transform.position, 15f, 0, ForceMode.Impulse);
        }
    }

    private float ForceAddingDuration = .2f;
}
