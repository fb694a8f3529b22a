using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs registered actions at a fixed real-time rate, independent of Time.timeScale.
/// </summary>
public class RealFixedUpdater : MonoBehaviour
{
    public List<System.Action> actions;

    float lastUpdate;

    public float timeBetweenUpdates = 0.01f;

    public static float delta;

    public static RealFixedUpdater THIS;

    void Awake()
    {
        lastUpdate = Time.realtimeSinceStartup;
        // Only one instance is expected. RegisterForRealUpdates fails if this Awake has not run
        // yet.
        THIS = this;
        actions = new List<Action>();
        delta = timeBetweenUpdates;
    }

    public static void RegisterForRealUpdates(Action a)
    {
        THIS.actions.Add(a);
    }

    void Update()
    {
        RealFixedUpdate();
    }

    void FixedUpdate()
    {
        RealFixedUpdate();
    }

    void RealFixedUpdate()
    {
        // Catches up on all missed steps. lastUpdate starts at the time of Awake, so the first call
        // runs one step for every 0.01 s since then.
        while (lastUpdate < Time.realtimeSinceStartup)
        {
            lastUpdate += timeBetweenUpdates;
            for (int i = 0; i < actions.Count; i++)
            {
                actions[i].Invoke();
            }
        }
    }
}
