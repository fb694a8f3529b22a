/*
 * Holds the object at the world origin with identity rotation by reapplying both in Awake, Update
 * and LateUpdate, so changes made elsewhere are overwritten again each frame.
 */
using UnityEngine;

public class ResetTransform : MonoBehaviour {

    void Awake()
    {
        transform.position = new Vector3(0f, 0f, 0f);
        transform.rotation = Quaternion.identity;
    }
	// Update is called once per frame
	void Update () {

        transform.position = new Vector3(0f, 0f, 0f);
        transform.rotation = Quaternion.identity;
	}
    void LateUpdate()
    {
        transform.position = new Vector3(0f, 0f, 0f);
        transform.rotation = Quaternion.identity;
    }
}
