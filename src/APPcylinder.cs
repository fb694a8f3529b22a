/*
 * Sets up a rendering test with a cylinder 100 units along z, its renderer off and a new random
 * rotation for each instance.
 */
using System;
using UnityEngine;

public class APPcylinder : SHGUIrenderingtestbase
{
    public APPcylinder() : base("cylinder-VR-test-by-3.14")
    {
        this.plane = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
        this.plane.transform.rotation = Quaternion.Euler(UnityEngine.Random.insideUnitSphere * 360f);
        this.plane.gameObject.GetComponent<Renderer>().enabled = false;
        this.plane.transform.position = new Vector3(0f, 0f, 100f);
        this.label = "CYLINDERVIRTUALREALITY";
    }
}
