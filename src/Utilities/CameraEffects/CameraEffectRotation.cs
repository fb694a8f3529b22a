/*
 * Sets the camera's whole local rotation every frame, in edit mode too, from three angles given in
 * half turns: 0.5 gives 90 degrees and 1 gives 180.
 */
using UnityEngine;

namespace Utilities.CameraEffects
{
    [ExecuteInEditMode]
    public class CameraEffectRotation : MonoBehaviour
    {
        public float AngleX;
        public float AngleY;
        public float AngleZ;

        public Transform CameraTransform;

        private void Update()
        {
            CameraTransform.localRotation = Quaternion.Euler(AngleX * 180.0f, AngleY * 180.0f, AngleZ * 180.0f);
        }
    }
}
