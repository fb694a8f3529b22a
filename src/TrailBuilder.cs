using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A trail that follows its parent, adding a point each time the parent has moved far enough,
/// keeping the newest points and dropping those older than their lifetime.
/// </summary>
public class TrailBuilder : MonoBehaviour
{
    public readonly List<Vector3> points = new List<Vector3>();
    private readonly List<float> times = new List<float>();
    private Transform parent;
    private int maxPoints = 2;
    private float minDistance, width, lifetime = 1f;

    public void SetParent(Transform parent)
    {
        this.parent = parent;
        points.Clear();
        times.Clear();
        Add(transform.position);
    }

    public void ChangeSettings(int maxPoints, float minDistance, float width, float lifetime)
    {
        this.maxPoints = maxPoints;
        this.minDistance = minDistance;
        this.width = width;
        this.lifetime = lifetime;
    }

    private void Add(Vector3 p)
    {
        points.Add(p);
        times.Add(Time.time);
        if (points.Count > maxPoints)
        {
            points.RemoveAt(0);
            times.RemoveAt(0);
        }
    }

    private void Update()
    {
        while (times.Count > 0 && Time.time - times[0] > lifetime)
        {
            points.RemoveAt(0);
            times.RemoveAt(0);
        }
        if (parent == null)
            return;
        transform.position = parent.position;
        if (points.Count == 0 || Vector3.Distance(points[points.Count - 1], parent.position) >= minDistance)
            Add(parent.position);
    }
}
