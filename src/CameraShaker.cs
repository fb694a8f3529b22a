/*
 * Static camera-shake helpers that move the single transform registered in Start, with tweens that
 * bring it back to its starting position and rotation. Start also builds a reusable katana
 * sequence of three rotation tweens. Shake and ShakeDirectionalTimeDependent jolt the camera and
 * then tween it back, killing any previous tweens held in T1 and T2 so that two tweens never drive
 * the same property. Every entry point needs Start to have run first.
 */
using UnityEngine;
using Holoville.HOTween;
public class CameraShaker : MonoBehaviour
{
    /// <summary>
    /// Holds the last instance that ran Start; because of the statics, only one shaker is in effect
    /// at a time.
    /// </summary>
    static CameraShaker THIS;
    static Vector3 initialCameraLocalPosition;
    Transform cameras;
    public static Tweener T1;
    public static Tweener T2;

    // Use this for initialization
    void Start()
    {
        cameras = transform;
        initialCameraLocalPosition = cameras.localPosition;
        THIS = this;

        float rotationPowerMultiplier = 1f;
        float rotationPowerMultiplier2 = 1f;

        // AutoKill(false) keeps the sequence alive so KatanaShake can restart it, and time-scale
        // independence lets it play during slow motion.
        katanaShake = new Sequence(new SequenceParms().
                            AutoKill(false).
                            UpdateType(UpdateType.TimeScaleIndependentUpdate));
        katanaShake.Append(HOTween.To(THIS.cameras, 0.3f, new TweenParms().Prop("localRotation", Quaternion.Euler(-4f * rotationPowerMultiplier, 7f * rotationPowerMultiplier, 0f)).Ease(EaseType.EaseInOutQuad)));
        katanaShake.Append(HOTween.To(THIS.cameras, 0.2f, new TweenParms().Prop("localRotation", Quaternion.Euler(5f * rotationPowerMultiplier2, -9f * rotationPowerMultiplier2, 0f)).Ease(EaseType.EaseOutSine)));
        katanaShake.Append(HOTween.To(THIS.cameras, 0.1f, new TweenParms().Prop("localRotation", Quaternion.identity).Ease(EaseType.Linear)));

    }

    static Sequence katanaShake;
	
    public static void Shake(float power = 1f)
    {
        // With positionPower at 0, the position snaps back to its initial value with no jitter.
        float positionPower = 0.0f;
        THIS.cameras.localPosition = new Vector3(initialCameraLocalPosition.x + Random.Range(-positionPower, positionPower), initialCameraLocalPosition.y + Random.Range(-positionPower, positionPower), initialCameraLocalPosition.z);

        // For example, power 2 gives random angles within ±10 degrees on each axis.
        float rotationPower = 5f * power;
        THIS.cameras.localRotation = Quaternion.Euler(Random.Range(-rotationPower, rotationPower), Random.Range(-rotationPower, rotationPower), Random.Range(-rotationPower, rotationPower));
        if (T1!=null)
        {
            T1.Kill();
        }
        // Returns to the initial position over 0.5 s with elastic easing, unaffected by the time
        // scale.
        T1 = HOTween.To(THIS.cameras, 0.5f, new TweenParms().Prop("localPosition", initialCameraLocalPosition).UpdateType(
            UpdateType.TimeScaleIndependentUpdate).Ease(EaseType.EaseOutElastic).AutoKill(true));

        if (T2 != null)
        {
            T2.Kill();
        }
        T2 = HOTween.To(THIS.cameras,0.5f, new TweenParms().Prop("localRotation", Quaternion.Euler(0f, 0f, 0f)).UpdateType(UpdateType.TimeScaleIndependentUpdate).Ease(EaseType.EaseOutElastic).AutoKill(true));

    }

    public static void ShakeDirectionalTimeDependent(Vector3 direction, float time = 1f, float power = 1f)
    {
        // The camera is offset by direction times power and returns over 1 s in scaled time, so
        // slow motion stretches it. T2 is killed but not replaced, so the rotation stays where it
        // is.
        THIS.cameras.localPosition = new Vector3(initialCameraLocalPosition.x + direction.x * power, initialCameraLocalPosition.y + direction.y * power, initialCameraLocalPosition.z + direction.z * power);
        if (T1 != null)
        {
            T1.Kill();
        }
        T1 = HOTween.To(THIS.cameras, 1f, new TweenParms().Prop("localPosition", initialCameraLocalPosition).UpdateType(
            UpdateType.Update).Ease(EaseType.EaseOutBack).AutoKill(true));

        if (T2 != null)
        {
            T2.Kill();
        }
    }

    public static void KatanaShake()
    {
        katanaShake.Restart();
    }

}
