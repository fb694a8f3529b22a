/*
 * Adds an exact upright-cylinder test on top of a trigger. Tagged objects that enter the trigger
 * while moving faster than 0.2, and bullets passed to RegisterBullet, are tracked in _bodies. Each
 * frame, the first tracked body found inside the cylinder raises OnExactCollision and ends that
 * frame's check. Leaving the trigger drops a body, and FixedUpdate removes null entries from time
 * to time.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class ExactCyllinderCollisionChecker : MonoBehaviour
{
    public delegate void ExactCollisionDelegate(GameObject go);
    public event ExactCollisionDelegate OnExactCollision;

    public float exactRadius = 0.2f;
    public float exactHeight = 1.4f;

    public List<GameObject> _bodies;

    Collider _capsule;

    public List<string> Tags = new List<string>();

    void Start()
    {
        // Replaces any serialized list, so bodies added before Start are lost.
        _bodies = new List<GameObject>();
        _capsule = gameObject.GetComponent<SphereCollider>();
        if (_capsule == null)
            _capsule = gameObject.GetComponent<CapsuleCollider>();
    }

    /// <summary>
    /// Counts physics steps; the first pruning happens on the sixth FixedUpdate, then on every
    /// eleventh.
    /// </summary>
    int waiter = 5;
    public float centerY; 

    void Update()
    {
        Vector3 myPos = transform.position;
        for (int i = 0; i < _bodies.Count; i++)
        {
            if (_bodies[i] == null)
                continue;
            Vector3 otherPos = _bodies[i].transform.position;
            if (CheckCapsuleCollision(myPos, otherPos) && Tags.Any(x => _bodies[i].CompareTag(x)))
            {
                // A matching body whose Bullet component is disabled ends this frame's check
                // without raising the event.
                if (_bodies[i].GetComponent<Bullet>() != null && !_bodies[i].GetComponent<Bullet>().enabled)
                {
                    return;
                }

                if (OnExactCollision != null)
                {
                    OnExactCollision.Invoke(_bodies[i]);
                }
                return;
            }
        }
    }

    void FixedUpdate()
    {
        waiter--;
        if (waiter < 0)
        {
            // List.Remove drops only the first null entry on each pass.
            _bodies.Remove(null);
            waiter = 10;
        }
    }

    /// <summary>
    /// Compares the horizontal XZ distance with exactRadius, and the height difference from the
    /// centre raised by centerY with half of exactHeight. Example with the defaults: a body 0.1 off
    /// along both x and z and 0.5 above the centre is about 0.14 away horizontally and within 0.7
    /// vertically, so it counts as a hit.
    /// </summary>
    bool CheckCapsuleCollision(Vector3 checkerPos, Vector3 bodyPos)
    {
        if (Vector2.Distance(new Vector2(checkerPos.x, checkerPos.z), new Vector2(bodyPos.x, bodyPos.z)) < exactRadius)
        {
            if (Mathf.Abs(bodyPos.y - (checkerPos.y + centerY)) < exactHeight * 0.5f)
            {
                return true;
            }
        }
        return false;
    }

    void OnTriggerEnter(Collider col)
    {
        bool b = Tags.Any(x => col.CompareTag(x));
        if (b && col.gameObject.GetComponent<Rigidbody>() != null)
        {
            if (col.gameObject.GetComponent<Rigidbody>().velocity.magnitude > 0.2f)
            {
                _bodies.Add(col.gameObject);
            }
        }
    }

    public void RegisterBullet(GameObject bullet)
    {
        _bodies.Add(bullet);
    }

    void OnTriggerExit(Collider col)
    {
        // Removes every copy, because the same object may be added more than once.
        if (_bodies.Contains(col.gameObject))
            _bodies.RemoveAll(x => x == col.gameObject);
    }
}
