/*
 * Snapshots a source light's fixed settings (type, range, spot angle, color and shadow options) so
 * that lights with identical settings share one mimic. Intensity is not part of the snapshot,
 * because light mimic objects record it per frame on their own timeline.
 */
using UnityEngine;

namespace SHReplays
{

public class SHLightMimic : SHMimic
{
    public LightType LightType { get; private set; }
    public float Range { get; private set; }
    public float SpotAngle { get; private set; }
    public Color Color { get; private set; }
    public LightShadows LightShadows { get; private set; }
    public float ShadowStrength { get; private set; }
    public float ShadowBias { get; private set; }
    public float ShadowNormalBias { get; private set; }
    public float ShadowNearPlane { get; private set; }

    public override SHMimicObject CreateMimicObject()
    {
	    return new SHLightMimicObject();
    }

    /// <summary>
    /// Uses exact equality on every field, floats and Color included, so any difference in range,
    /// angle, color or shadow values gives a separate mimic.
    /// </summary>
    public override bool IsEqual(LanridorThis lanridorThis)
    {
        return (LightType == lanridorThis.Light.type) &&
            (Range == lanridorThis.Light.range) &&
            (SpotAngle == lanridorThis.Light.spotAngle) &&
            (Color == lanridorThis.Light.color) &&
            (LightShadows == lanridorThis.Light.shadows) &&
            (ShadowStrength == lanridorThis.Light.shadowStrength) &&
            (ShadowBias == lanridorThis.Light.shadowBias) &&
            (ShadowNormalBias == lanridorThis.Light.shadowNormalBias) &&
            (ShadowNearPlane == lanridorThis.Light.shadowNearPlane);
    }

    /// <summary>
    /// Called when the mimic is created; the properties then stay fixed for all of its mimic
    /// objects.
    /// </summary>
    public override void Init(int id, LanridorThis lanridorThis)
    {
        base.Init(id, lanridorThis);
        LightType = lanridorThis.Light.type;
        Range = lanridorThis.Light.range;
        SpotAngle = lanridorThis.Light.spotAngle;
        Color = lanridorThis.Light.color;
        LightShadows = lanridorThis.Light.shadows;
        ShadowStrength = lanridorThis.Light.shadowStrength;
        ShadowBias = lanridorThis.Light.shadowBias;
        ShadowNormalBias = lanridorThis.Light.shadowNormalBias;
        ShadowNearPlane = lanridorThis.Light.shadowNearPlane;
    }
}

}
