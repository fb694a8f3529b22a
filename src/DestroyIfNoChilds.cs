/*
 * Destroys its own game object on the first frame its transform has no children.
 */
using UnityEngine;

public class DestroyIfNoChilds : MonoBehaviour {

    private void Update() {
        if (transform.childCount == 0) {
            Destroy (gameObject);
        }
    }
}
