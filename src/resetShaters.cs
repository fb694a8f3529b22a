/*
 * At start, moves each direct child to world y = 0 and keeps its x and z.
 */
using UnityEngine;

public class resetShaters : MonoBehaviour {

    Vector3 temp;

    void Start() {
        foreach (Transform child in transform) {
            temp = child.transform.position;
            temp.y = 0;
            child.transform.position = temp;
        }
    }
}
