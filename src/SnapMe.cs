/*
 * Moves the character onto the ground: casts a ray down, up to 3000 units against the
 * PlayerController's groundLayers, from a point below the controller, and on a hit places the
 * transform above the hit point.
 */
using UnityEngine;

[RequireComponent(typeof (CharacterController))]
public class SnapMe : MonoBehaviour {
    public void SnapToGround() {
        LayerMask groundLayers = GetComponent<PlayerController>().groundLayers;
        CharacterController ccontroller = null;
        ccontroller = GetComponent<CharacterController>();
        RaycastHit hit;
        Vector3 bottom = transform.position;
        bottom.y -= ccontroller.center.y/2;
        // Example: position y 10, center.y 1, height 2 gives start y 7.5; a hit at y 0 sets y to
        // 0.1 + 2 + 0.5 = 2.6.
        Vector3 start = bottom;
        start.y -= ccontroller.height;
        Vector3 end = start;
        end.y -= 0.0025f;

        if (Physics.Raycast(start, Vector3.down, out hit, 3000, groundLayers))
        {
            transform.position = hit.point + new Vector3(0, 0.1f + ccontroller.height + ccontroller.center.y / 2, 0);
        }
    }
}
