using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's kamikaze collider: bodies registered with it (bullets turned against the player)
/// report when they enter its bounds; Raycast says whether a segment (a blade's edge) crosses them.
/// </summary>
public class CustomCollider : MonoBehaviour
{
    public event Action<GameObject> OnCollision;
    readonly List<GameObject> bodies = new List<GameObject>();

    Bounds Bounds
    {
        get
        {
            Collider c = GetComponent<Collider>();
            return c != null ? c.bounds : new Bounds(transform.position, Vector3.one);
        }
    }

    public void RegisterBody(GameObject body)
    {
        if (!bodies.Contains(body)) bodies.Add(body);
    }

    public bool Raycast(Vector3 start, Vector3 end)
    {
        float distance;
        Vector3 along = end - start;
        return Bounds.IntersectRay(new Ray(start, along), out distance) && distance <= along.magnitude;
    }

    void FixedUpdate()
    {
        bodies.RemoveAll(b => b == null);
        Bounds bounds = Bounds;
        foreach (GameObject body in bodies.ToArray())
        {
            if (!body.activeInHierarchy || !bounds.Contains(body.transform.position)) continue;
            bodies.Remove(body);
            if (OnCollision != null) OnCollision(body);
        }
    }
}
