/*
 * Keeps a list of trail prefabs behind a static Instance, set by whichever Awake ran last.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrailsManager : MonoBehaviour
{
    public static TrailsManager Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    public List<GameObject> TrailPrefabs = new List<GameObject>();
}
