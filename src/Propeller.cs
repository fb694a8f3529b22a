/*
 * Spins the object about its own up axis, in world space, at AngularSpeed degrees per second of
 * scaled time.
 */
using UnityEngine;

public class Propeller : MonoBehaviour {

    public float AngularSpeed;

    void Start() {
    }

    void Update() {
        transform.Rotate(transform.up, AngularSpeed * Time.deltaTime, Space.World);
    }
}
