/*
 * Spins its transform by Amount degrees per second each frame, using Unity's smoothed frame time.
 */
using UnityEngine;

public class RotateTransformBehaviour : MonoBehaviour
{
    public Vector3 Amount = Vector3.up;
    private void Update()
    {
        transform.Rotate(Amount * Time.smoothDeltaTime);
    }
}
