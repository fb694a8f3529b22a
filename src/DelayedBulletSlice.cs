/*
 * Defers slicing a bullet. Setup cuts its rigidbody velocity to a fifth and disables its Bullet
 * component. Once the delay has passed in scaled time, the bullet is sliced along the tangent, a
 * glow shake fires, and this component removes itself.
 */
using UnityEngine;

public class DelayedBulletSlice : MonoBehaviour {
    private float delayTime = 0.025f;
    private float startTime;
    private Vector3 tangent;

    public void Setup(Vector3 tangentVector, float delay) {
        delayTime = delay;
        tangent = tangentVector;
        startTime = Time.time;
        float factor = 0.2f;
        gameObject.GetComponent<Rigidbody>().velocity = new Vector3(gameObject.GetComponent<Rigidbody>().velocity.x * factor,
                                                                    gameObject.GetComponent<Rigidbody>().velocity.y * factor,
                                                                    gameObject.GetComponent<Rigidbody>().velocity.z * factor);
        gameObject.GetComponent<Bullet>().enabled = false;
    }

    private void Update() {
        if (Time.time - startTime > delayTime) {
            gameObject.GetComponent<Bullet>().SliceInHalf(tangent, 0f, true);
            PlayerActions.ShakeGlowReaction();
            Destroy(this);
        }
    }
}
