/*
 * Eases the attached transform into its throwing pose. After a 0.2 s delay, SwitchToThrowing
 * tweens local rotation and position to the target values over 0.5 s and keeps the tween.
 */
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.Assertions.Must;

public class ThrowingRotationSwitcher : MonoBehaviour
{
    public Vector3 targetLocalRotation;

    public Vector3 targetLocalPosition;

    public Vector3 clipboardRotation;

    public Vector3 clipboardPosition;

    private Tweener tween;

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void SwitchToThrowing()
    {
        tween = HOTween.To(transform, 0.5f, new TweenParms().Delay(0.2f).Prop("localRotation", Quaternion.Euler(targetLocalRotation)).Prop("localPosition", targetLocalPosition).Ease(EaseType.EaseOutExpo));
    }
}
