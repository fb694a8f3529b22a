/*
 * Keyframe storing a transform's position, rotation and world scale, either in world space or,
 * when CameraRelative is set, in the current camera's local space. CanBeInterpolated tests whether
 * this keyframe lies, within Epsilon per component, on the blend between a previous keyframe and
 * the transform's present values, and ApplyKeyFrame writes the stored or blended pose to a mimic
 * component.
 */
using UnityEngine;

namespace SHReplays
{

public class SHTransformKeyFrame : SHKeyFrame
{

/// <summary>
/// Per-component tolerance for CanBeInterpolated, applied alike to position, scale and quaternion
/// components.
/// </summary>
public const float Epsilon = 0.005f;

public Vector3 Position = Vector3.zero;
public Quaternion Rotation = Quaternion.identity;
public Vector3 Scale = Vector3.one;

public static SHKeyFrame CreateKeyFrame()
{
    return new SHTransformKeyFrame();
}

public override void Init(LanridorThis lanridorThis)
{
    base.Init(lanridorThis);
    Init(lanridorThis.Transform);
}

protected virtual void Init(Transform transform)
{
    if (CameraRelative)
        GetCameraRelativeTransform(transform, out Position, out Rotation);
    else
    {
        Position = transform.position;
        Rotation = transform.rotation;
    }
    // Scale is always the world-space lossyScale, in camera-relative mode as well.
    Scale = transform.lossyScale;
}

public override SHKeyFrame GetCopy()
{
    SHTransformKeyFrame copy = new SHTransformKeyFrame();
    CopyData(copy);
    return copy;
}

protected virtual void CopyData(SHTransformKeyFrame target)
{
    base.CopyData(target);
    target.Position = Position;
    target.Rotation = Rotation;
    target.Scale = Scale;
}

public override bool IsEqual(LanridorThis lanridorThis)
{
    return IsEqual(lanridorThis.Transform);
}

protected virtual bool IsEqual(Transform transform)
{
    Vector3 pos;
    Quaternion rot;
    if (CameraRelative)
        GetCameraRelativeTransform(transform, out pos, out rot);
    else
    {
        pos = transform.position;
        rot = transform.rotation;
    }
    // Unity's == on Vector3 and Quaternion is tolerance-based, not bit-exact.
    return Position == pos && Rotation == rot && Scale == transform.lossyScale;
}

protected virtual void GetCameraRelativeTransform(Transform transform, out Vector3 position,
    out Quaternion rotation)
{
    // Position goes into the camera's local space, including its scale, and rotation becomes
    // relative to the camera's; ApplyKeyFrame reverses this against whatever camera is current at
    // playback.
    Transform camera = CameraManager.Instance.CurrentCameraTransform; 
    position = camera.InverseTransformPoint(transform.position);
    rotation = Quaternion.Inverse(camera.rotation) * transform.rotation;
}

public override bool CanBeInterpolated(LanridorThis lanridorThis, float time, SHKeyFrame prevKeyFrame)
{
    return CanBeInterpolated(lanridorThis.Transform, time, prevKeyFrame as SHTransformKeyFrame);
}

protected virtual bool CanBeInterpolated(Transform transform, float time, SHTransformKeyFrame prevKeyFrame)
{
    // Fraction of the way this keyframe's Time sits between the previous keyframe and time, e.g.
    // prev at 0, this at 1 and time 2 give 0.5.
    float offsetTime = (Time - prevKeyFrame.Time) / (time - prevKeyFrame.Time);
    Vector3 pos;
    Quaternion rot;
    if (CameraRelative)
        GetCameraRelativeTransform(transform, out pos, out rot);
    else
    {
        pos = transform.position;
        rot = transform.rotation;
    }
    Vector3 scale = transform.lossyScale;

    // Continuing that example, prev x 0 and current x 4 blend to 2; a stored x of 2.003 is within
    // 0.005 and passes, while 2.01 fails.
    Vector3 interpPos = Vector3.Lerp(prevKeyFrame.Position, pos, offsetTime);
    if (Mathf.Abs(interpPos.x - Position.x) > Epsilon ||
        Mathf.Abs(interpPos.y - Position.y) > Epsilon ||
        Mathf.Abs(interpPos.z - Position.z) > Epsilon)
    {
        return false;
    }

    // Rotation is checked component by component on the blended quaternion.
    Quaternion interpRot = Quaternion.Lerp(prevKeyFrame.Rotation, rot, offsetTime);
    if (Mathf.Abs(interpRot.x - Rotation.x) > Epsilon ||
        Mathf.Abs(interpRot.y - Rotation.y) > Epsilon ||
        Mathf.Abs(interpRot.z - Rotation.z) > Epsilon ||
        Mathf.Abs(interpRot.w - Rotation.w) > Epsilon)
    {
        return false;
    }
    
    Vector3 interpScale = Vector3.Lerp(prevKeyFrame.Scale, scale, offsetTime);
    if (Mathf.Abs(interpScale.x - Scale.x) > Epsilon ||
        Mathf.Abs(interpScale.y - Scale.y) > Epsilon ||
        Mathf.Abs(interpScale.z - Scale.z) > Epsilon)
    {
        return false;
    }

    return true;
}

public override void ApplyKeyFrame(SHMimicComponent mimicComponent, SHKeyFrame prevKeyFrame = null, float time = 0f)
{
    if (CameraRelative)
    { // Position, Rotation 
        Transform camera = CameraManager.Instance.CurrentCameraTransform;

        if (prevKeyFrame == null)
        {
            mimicComponent.Transform.position = camera.TransformPoint(Position);
            mimicComponent.Transform.rotation = camera.rotation * Rotation;
            // The recorded lossyScale is written to localScale.
            mimicComponent.Transform.localScale = Scale;
        }
        else
        {
            var spTransform = prevKeyFrame as SHTransformKeyFrame;
            // Here the fraction is playback time between the two keyframes, e.g. prev at 1.0, this
            // at 2.0 and time 1.25 give 0.25; Vector3.Lerp and Quaternion.Lerp clamp it to 0..1.
            float offsetTime = (time - prevKeyFrame.Time) / (Time - prevKeyFrame.Time);
            mimicComponent.Transform.position = camera.TransformPoint(
                Vector3.Lerp(spTransform.Position, Position, offsetTime));
            mimicComponent.Transform.rotation = camera.rotation * Quaternion.Lerp(
                spTransform.Rotation, Rotation, offsetTime);
            mimicComponent.Transform.localScale = Vector3.Lerp(spTransform.Scale, Scale, offsetTime);
        }
    }
    else
    {
        // World-space keyframes apply directly, or are blended from the previous keyframe when one
        // is given.
        if (prevKeyFrame == null)
        {
            mimicComponent.Transform.position = Position;
            mimicComponent.Transform.rotation = Rotation;
            mimicComponent.Transform.localScale = Scale;
        }
        else
        {
            var spTransform = prevKeyFrame as SHTransformKeyFrame;
            float offsetTime = (time - prevKeyFrame.Time) / (Time - prevKeyFrame.Time);
            mimicComponent.Transform.position = Vector3.Lerp(spTransform.Position, Position, offsetTime);
            mimicComponent.Transform.rotation = Quaternion.Lerp(spTransform.Rotation,
                Rotation, offsetTime);
            mimicComponent.Transform.localScale = Vector3.Lerp(spTransform.Scale, Scale, offsetTime);
        }
    }
}

}

}
