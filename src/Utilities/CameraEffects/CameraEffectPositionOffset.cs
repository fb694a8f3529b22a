/*
 * Overwrites the target camera's local position with the three offsets every frame, in edit mode
 * too, replacing any other local movement of that transform.
 */
using UnityEngine;

namespace Utilities.CameraEffects
{
    [ExecuteInEditMode]
    public class CameraEffectPositionOffset : MonoBehaviour
    {
        public float OffsetX;
        public float OffsetY;
        public float OffsetZ;

        public Transform CameraTransform;

        private void Update()
        {
            float newPosX = OffsetX;
            float newPosY = OffsetY;
            float newPosZ = OffsetZ;

            CameraTransform.localPosition = new Vector3(newPosX, newPosY, newPosZ);
        }
    }
}
