/*
 * Waits five Update frames, then attaches this object's GunPickup to TargetTransform with the
 * given offsets. It removes itself afterwards whether or not an attach happened.
 */
using UnityEngine;

public class AttachToEnemy : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
	
	}
    public Vector3 PositionOffset = Vector3.zero;
    public Vector3 RotationOffset = Vector3.zero;
    public Transform TargetTransform = null;
    // Update is called once per frame
    int updateTimer = 5;
	void Update ()
    {
        if (updateTimer > 0)
        {
            updateTimer--;
            return;
        }
        var gunPickup = GetComponent<GunPickup>();
        if (gunPickup != null && TargetTransform != null )
        { 
            gunPickup.AttachToEnemy(TargetTransform, PositionOffset, Quaternion.Euler(RotationOffset), 0f, true);
        }
        Destroy(this);
	}
}
