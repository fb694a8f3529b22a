/*
 * Each frame turns this object to face the target, which defaults to the object tagged Player,
 * then applies an extra 90-degree turn about the Y axis.
 */
using UnityEngine;

public class FacePlayer : MonoBehaviour {
    public GameObject target;
    private Vector3 temp;

    void Start () {
        if(target == null) {
            target = GameObject.FindGameObjectWithTag("Player");
        }
    }
	
	void Update () {

        Quaternion lookRotate;
        if(target != null) {
            Vector3 dirToPlayer = target.transform.position;

            temp = (dirToPlayer - gameObject.transform.position).normalized;
        } else {
            temp = transform.forward.normalized;
        }

        lookRotate = Quaternion.LookRotation(temp);
        
        // The extra yaw is applied after the look rotation.
        gameObject.transform.rotation = lookRotate * Quaternion.Euler(0, 90, 0);  
	}
}
