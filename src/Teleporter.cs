/*
 * On activation, plays the StaticPunch camera effect and moves the current player to the target's
 * position and rotation.
 */
using UnityEngine;

public class Teleporter : MonoBehaviour
{
    public Transform target;

    public void OnActivate()
    {
        Utilities.CameraEffects.CameraEffectsManager.Instance["StaticPunch"].Play();
        PlayerActions.CURRENT.gameObject.transform.position = target.position;
        PlayerActions.CURRENT.gameObject.transform.rotation = target.rotation;
    }
}
