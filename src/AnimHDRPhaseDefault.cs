/*
 * Holds the serializable defaults that AnimHDRPhase copies in Awake, or reads every frame, when
 * its UseDefaults flag is set.
 */
using UnityEngine;
using Utilities.CameraEffects;

[System.Serializable]
public class AnimHDRPhaseDefault
{
    public float ScaledTimeDelay;
    public float Duration = 1.0f;
    public AnimationCurveWrapper HDRPhaseCurve = new AnimationCurveWrapper("HDRPhase", Color.magenta);
    public AnimationCurveWrapper ScaleCurve = new AnimationCurveWrapper("Scale", Color.magenta);
}
