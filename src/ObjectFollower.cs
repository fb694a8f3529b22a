/*
 * Detaches itself at Start, then moves toward Target at Speed units per second without
 * overshooting, snapping once within 0.01. When Target is gone it destroys its own object.
 */
using UnityEngine;

public class ObjectFollower : MonoBehaviour
{
    public Transform Target;
    public float Speed = 1f;

    void Start ()
    {
        transform.SetParent(null);
    }
    
    void Update ()
    {
        if (Target != null)
        {
            var v = Target.position - transform.position;
            if (v.magnitude < 0.01f)
            {
                transform.position = Target.position;
                return;
            }
            transform.position += SHMath.Min(v.normalized * Speed * Time.deltaTime, v);
        }
        else
            Destroy(gameObject);
    }
}
