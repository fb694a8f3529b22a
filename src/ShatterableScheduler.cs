/*
 * Runs queued ShatterOrders one at a time, at most one per 0.1 s of real time, and drops new
 * orders that target an object already in the queue. Add reaches the instance through a static
 * field set in Start, so it throws if called before this component has started.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShatterableScheduler : MonoBehaviour
{

    private static ShatterableScheduler THIS;
    public List<ShatterOrder> list;

    private float delay;
    private float time;
    private float lastRealtime;
    private float lastShatterTime;
    void Start()
    {
        delay = 0.1f;
        THIS = this;
        list = new List<ShatterOrder>();
    }

    public static void Add(ShatterOrder s)
    {
        if (!THIS.IsDouble(s))
        {
            THIS.list.Add(s);
        }
    }

    public bool IsDouble(ShatterOrder s)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].IsEqual(s))
            {
                return true;
            }
        }
        return false;
    }

    void Update()
    {

        // Measures real time, which Time.timeScale does not affect; on the first frame
        // lastRealtime is 0, so the timer starts already expired.
        float deltaTime = Time.realtimeSinceStartup - lastRealtime;
        time -= deltaTime;

        if (list.Count > 0 && time < 0)
        {
            list[0].Execute();
            list.RemoveAt(0);

            // Each executed order resets the wait, so a queue of 5 takes about 0.4 s to clear
            // after the first one runs.
            time = delay;
            lastShatterTime = Time.realtimeSinceStartup;
        }

        lastRealtime = Time.realtimeSinceStartup;


    }
}
