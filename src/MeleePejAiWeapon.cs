/*
 * Melee weapon whose alertness is always zero.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class MeleePejAiWeapon : PejAiWeapon
{
    public override float GetWeaponAlertness()
    {
        return 0;
    }
}
