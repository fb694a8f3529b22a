/*
 * Replays a light by adding a Light component configured from the parent SHLightMimic's snapshot,
 * then driving its transform and intensity from two timelines recorded per frame.
 */
using UnityEngine;

namespace SHReplays
{

public class SHLightMimicObject : SHMimicObject
{

protected override void InitTimelines(LanridorThis lanridorThis)
{
    // Timeline order is transform first, then intensity; both get their first sample on Acquire.
    Timelines.Add(new SHTimeline(SHTransformKeyFrame.CreateKeyFrame));
    Timelines.Add(new SHTimeline(SHLightIntensityKeyFrame.CreateKeyFrame));
}

protected override void PrepareMimicObjectInternal(SHMimic parent)
{
    SHLightMimic lightMimic = parent as SHLightMimic;

    MimicComponent.Light = MimicObject.AddComponent<Light>();

    MimicComponent.Light.type = lightMimic.LightType;
    MimicComponent.Light.range = lightMimic.Range;
    MimicComponent.Light.spotAngle = lightMimic.SpotAngle;
    MimicComponent.Light.color = lightMimic.Color;
    MimicComponent.Light.shadows = lightMimic.LightShadows;
    MimicComponent.Light.shadowStrength = lightMimic.ShadowStrength;
    MimicComponent.Light.shadowBias = lightMimic.ShadowBias;
    MimicComponent.Light.shadowNormalBias = lightMimic.ShadowNormalBias;
    MimicComponent.Light.shadowNearPlane = lightMimic.ShadowNearPlane;
}

}

}
