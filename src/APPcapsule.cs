/*
 * Gives the base rendering test a hidden capsule primitive at z 100 with a random rotation, plus a
 * display label.
 */
using System;
using UnityEngine;


public class APPcapsule : SHGUIrenderingtestbase {
	public APPcapsule():base("capsule-VR-test-by-2.71")
	{
		a = GameObject.CreatePrimitive (PrimitiveType.Capsule);

		a.transform.rotation = Quaternion.Euler (UnityEngine.Random.insideUnitSphere * 360);

        a.gameObject.GetComponent<Renderer>().enabled = false;

		a.transform.position = new Vector3 (0, 0, 100);
		label = "CAPSULEVIRTUALREALITY";


	}
}
