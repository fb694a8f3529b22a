/*
 * Sets the camera's roll from Value and keeps its current local X and Y angles.
 */
using System;
using UnityEngine;

namespace Utilities.CameraEffects
{
    [ExecuteInEditMode]
    public class CameraEffectRoll : MonoBehaviour
    {
        public float Value;
        public Vector2 Range = new Vector2(0, 1);

        public Transform CameraTransform;

        private void Update()
        {
            // Maps Value from -1..1 onto Range and then multiplies by 180 degrees. Value 0 with
            // Range (0,1) gives 0.5, which is a 90 degree roll.
            float angleY = (Value + 1.0f) * 0.5f * (Range.y - Range.x) + Range.x;
            CameraTransform.localRotation = Quaternion.Euler(CameraTransform.localEulerAngles.x, CameraTransform.localEulerAngles.y, angleY * 180.0f);
        }
    }
}
