/*
 * A serializable set of gun firing parameters, each bounded for the inspector by a Range slider.
 * NotMappedToGunAttribute is an empty marker attribute, applied here only to
 * ShootAnimationSpeedup.
 */
using System;
using UnityEngine;

[Serializable]
public class GunConfigProxyBase
{
    [Range(0f, 5f)]
    public float FiringDelay;
    [Range(0f, 1f)]
    public float FiringDelayJitter;
    [Range(0f, 3f)]
    public float SpreadFactor;
    [Range(0f, 50f)]
    public float BulletSpeed;
    [Range(0f, 5f)]
    public float SetupTime;
    [Range(0f, 5f)]
    public float SetupTimeJitter;
    [Range(0.0f, 1.0f)]
    public float PredictiveAimChance;
    [Range(0f, 10f)]
    [NotMappedToGun]
    public float ShootAnimationSpeedup;
}

public class NotMappedToGunAttribute : Attribute
{

}
