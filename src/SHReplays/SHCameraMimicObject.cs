/*
 * Plays back a recorded camera by recording only its transform and building a disabled Camera that
 * copies the source's view settings. While the mimic is active, that camera is handed to
 * CameraManager in place of the standard one, and the static Current points at this mimic object;
 * deactivating it restores the standard camera and clears Current.
 */
using UnityEngine;

namespace SHReplays
{

public class SHCameraMimicObject : SHMimicObject
{

public static SHCameraMimicObject Current;

protected override void InitTimelines(LanridorThis lanridorThis)
{
    Timelines.Add(new SHTimeline(SHTransformKeyFrame.CreateKeyFrame));
}

protected override void PrepareMimicObjectInternal(SHMimic parent)
{
    SHCameraMimic cameraMimic = parent as SHCameraMimic;

    MimicComponent.Camera = MimicObject.AddComponent<Camera>();
    MimicComponent.Camera.fieldOfView = cameraMimic.Camera.fieldOfView;
    MimicComponent.Camera.nearClipPlane = cameraMimic.Camera.nearClipPlane;
    MimicComponent.Camera.farClipPlane = cameraMimic.Camera.farClipPlane;
    MimicComponent.Camera.depth = cameraMimic.Camera.depth;
    MimicComponent.Camera.rect = cameraMimic.Camera.rect;
    MimicComponent.Camera.cullingMask = cameraMimic.Camera.cullingMask;
    // Created disabled; SetMimicObjectActive passes it to CameraManager rather than enabling it
    // directly.
    MimicComponent.Camera.enabled = false;
}

public override void SetMimicObjectActive(bool active)
{
    // Acts only on a real change of state, so the camera swap and the Current update happen once
    // per transition.
    if (MimicObject.activeSelf != active)
    {
        if (active)
        {
            CameraManager.Instance.ReplaceStandardCamera(MimicComponent.Camera);
            Current = this;
        }
        else
        {
            CameraManager.Instance.ReturnToStandardCamera();
            Current = null;
        }
        MimicObject.SetActive(active);
    }
}

public override void OnDestroy()
{
    // If destroyed while still active, the standard camera is restored and the player is moved to
    // the mimic camera's last pose.
    if (MimicObject.activeSelf)
    {
        CameraManager.Instance.ReturnToStandardCamera();

        if (PlayerActions.CURRENT != null)
        {
            PlayerActions.CURRENT.transform.position = MimicObject.transform.position;
            PlayerActions.CURRENT.transform.rotation = MimicObject.transform.rotation;
        }
    }
    base.OnDestroy();
}

}

}
