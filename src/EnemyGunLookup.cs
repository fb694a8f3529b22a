/*
 * Extension method that returns the single enemy gun component of the requested type under a
 * wielder, searching inactive children too.
 */
using System;
using System.Linq;
using UnityEngine;

public static class EnemyGunLookup
{
    public static EnemyGunBase GetGun(this GameObject wielder, EnemyGunType gunType)
    {
        switch (gunType)
        {
            case EnemyGunType.Pistol:
               // Single throws when no gun, or more than one gun, of that type is found.
               return wielder.GetComponentsInChildren<EnemyPistol>(true).Single();
            case EnemyGunType.Shotgun:
                return wielder.GetComponentsInChildren<EnemyShotgun>(true).Single();
            case EnemyGunType.MachineGun:
                return wielder.GetComponentsInChildren<EnemyMachinegun>(true).Single();
            default:
                throw new ArgumentOutOfRangeException("gunType");
        }
    }
}
