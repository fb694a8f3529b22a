/*
 * Turns the object each frame toward Target, or toward the player when LookAtPlayer is set. It
 * turns only about its own up axis and never more than MaxAngle degrees either side of the forward
 * direction it had at Start.
 */
using UnityEngine;

public class CreepyLookAt : MonoBehaviour
{
    public MeshFilter MeshFilter;
    public MeshCollider MeshCollider;
    public MeshRenderer MeshRenderer;

    public Transform Target;

    public bool LookAtPlayer;
    Transform PlayerTransform;

    public float MaxAngle = 25f;

    private Vector3 baseForward = Vector3.zero;

    void Start()
    {
        baseForward = gameObject.transform.forward;
        PlayerTransform = GameObject.FindGameObjectWithTag("Player").transform;
    }

	// Update is called once per frame
	void Update () {
        if (!LookAtPlayer && Target != null)
        {
            LookAtPoint(Target.position);
        }
        else if (LookAtPlayer)
        {
            LookAtPoint(PlayerTransform.position);
        }
    }

    private void LookAtPoint(Vector3 target)
    {
        // Projects the target onto the plane through this object perpendicular to its up axis, so
        // any height difference is ignored.
        float projectedPlayerPositionDistance = Vector3.Dot(gameObject.transform.up, target - gameObject.transform.position);
        Vector3 projectedPlayerPosition = target - gameObject.transform.up * projectedPlayerPositionDistance;

        float currentRotation = SignedAngle(baseForward, (projectedPlayerPosition - gameObject.transform.position).normalized);

        // Past the limit, the aim point becomes baseForward rotated by exactly MaxAngle. For
        // example, a target 40 degrees to the side with MaxAngle 25 is faced at 25 degrees.
        if (currentRotation > MaxAngle)
        {
            projectedPlayerPosition = Quaternion.AngleAxis(MaxAngle, gameObject.transform.up) * baseForward + gameObject.transform.position;
        }
        else if (currentRotation < -MaxAngle)
        {
            projectedPlayerPosition = Quaternion.AngleAxis(-MaxAngle, gameObject.transform.up) * baseForward + gameObject.transform.position;
        }

        gameObject.transform.LookAt(projectedPlayerPosition, gameObject.transform.up);
    }

    /// <summary>
    /// The sign comes from the world y of the cross product, positive when b lies to the right of a
    /// seen from above.
    /// </summary>
    private float SignedAngle(Vector3 a, Vector3 b)
    {
        float angle = Vector3.Angle(a, b);
        float sign = Mathf.Sign(Vector3.Cross(a, b).y);
        return (angle * sign);
    }
}
