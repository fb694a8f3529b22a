/*
 * Turns camera rotation into a short time shift: each frame it measures the degrees CameraAngle
 * turned since the last frame and adds them to a total read and reset through static methods. It
 * also buffers that amount scaled by lookAroundTimescaleSensitivity, and the buffer drains into
 * the shifter from Start at most 0.3 per frame. The static methods need Start to have run.
 */
using UnityEngine;

public class CameraLookTimeControl : MonoBehaviour
{
    public static float lookAroundTimescaleSensitivity = 0.03f;

    public CameraLook cameralookX;
    public CameraLook cameralookY;

	public Transform CameraAngle;
	private Quaternion prevCameraAngle;

    private InstantTimeShifter _mouselookTimeShifter;
    private float timeShiftBuffer =0;
    static CameraLookTimeControl THIS;

    void Start()
    {
        _mouselookTimeShifter = TimeControl.GetNewInstantTimeShifter();
		prevCameraAngle = CameraAngle.rotation;
        THIS = this;
    }

    private float rotationAccumulated;
    public static float GetRotationAccumulated()
    {
        return THIS.rotationAccumulated;
    }
    public static void ResetRotationAccumulated()
    {
        THIS.rotationAccumulated = 0;
		THIS.prevCameraAngle = THIS.CameraAngle.rotation;
    }

    int firstupdate = 10;

    void Update()
    {
        if(PlayerActions.CURRENT.WydmuszkaMode)
        {
            // Returns before prevCameraAngle is updated, so turning in this mode counts as one
            // delta afterwards unless ResetRotationAccumulated runs first.
            return;
        }
		// For the first ten Updates the reference is refreshed before measuring, so the delta is
		// zero.
		if(firstupdate>0)
		{
			prevCameraAngle = CameraAngle.rotation;
			firstupdate--;
		}
		float rotationDelta = Quaternion.Angle(CameraAngle.rotation, prevCameraAngle);
		prevCameraAngle = CameraAngle.rotation;

		rotationAccumulated += rotationDelta;
		
        timeShiftBuffer += rotationDelta * lookAroundTimescaleSensitivity;

        if (MainDebug.active)
        {
			DebugText.WriteFloat("rotation Accumulated", rotationAccumulated);
            DebugText.WriteFloat("timeshiftBuffer", timeShiftBuffer);
        }

        // While either flag is set the buffer keeps growing and this method does not write the
        // modifier.
        if (PlayerDebugActions.lockLookShifter == false && GameplayModifiers.CURRENT.FreeLookaround == false)
        {
            // A 20° turn buffers 0.6: the modifier is 0.3 this frame and 0.3 the next, then 0 if
            // the camera stops.
            var timeShifter = Mathf.Clamp(timeShiftBuffer,0,0.3f);
            timeShiftBuffer -= timeShifter;
            if(timeShiftBuffer<0)
            {
                timeShiftBuffer =0;
            }
            _mouselookTimeShifter.CurrentTimeModifier = timeShifter;
        }
    }
}
