/*
 * Sets up a rendering test with a visible cube 100 units along z at a fixed tilt, its default
 * collider swapped for a MeshCollider.
 */
using System;
using UnityEngine;

public class APPcube : SHGUIrenderingtestbase
{
    public APPcube() : base("cube-VR-test-by-3.14")
    {
        this.plane = GameObject.CreatePrimitive(PrimitiveType.Cube);
        this.plane.transform.rotation = Quaternion.Euler(new Vector3(60f, 45f, 45f));
        this.plane.gameObject.GetComponent<Renderer>().enabled = true;
        this.plane.transform.position = new Vector3(0f, 0f, 100f);
        // Object.Destroy takes effect after the current update, so the old collider and the new
        // MeshCollider exist together until then.
        UnityEngine.Object.Destroy(this.plane.GetComponent<Collider>());
        this.plane.AddComponent<MeshCollider>();
        this.label = "CUBEVIRTUALREALITY";
    }
}
