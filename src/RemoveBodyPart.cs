/*
 * While the Z key is held, requests a shatter of this object's BodyPartMeshCutter every frame.
 */
using UnityEngine;

class RemoveBodyPart : MonoBehaviour
{
    private void Update()
    {
        if (Input.GetKey(KeyCode.Z))
        {
            var bodyPart = GetComponent<BodyPartMeshCutter>();
            bodyPart.RemoveBodyPart(BodyPartMeshCutter.CutMode.Shatter);
        }
    }
}
