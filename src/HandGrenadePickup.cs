/*
 * Adds nothing to GunPickup; grenade pickups get their own component type.
 */
using UnityEngine;

public class HandGrenadePickup : GunPickup
{
}
