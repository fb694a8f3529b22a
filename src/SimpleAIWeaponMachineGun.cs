/*
 * Inherits all firing behaviour from SimpleAIWeaponGun unchanged.
 */
using UnityEngine;

public class SimpleAIWeaponMachineGun : SimpleAIWeaponGun
{
}
