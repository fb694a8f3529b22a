using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The trail a melee swing leaves: while active it collects the blade's positions, when inactive it
/// is empty.
/// </summary>
public class MeleeTrailBuilder : MonoBehaviour
{
    public bool isActive;
    public readonly List<Vector3> points = new List<Vector3>();

    private void LateUpdate()
    {
        if (isActive)
            points.Add(transform.position);
        else
            points.Clear();
    }
}
