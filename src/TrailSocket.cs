/*
 * Attaches one pooled trail to a pooled object after a short delay. OnPoolExit stamps the time.
 * Update spawns the trail once TrailSpawnDelay of scaled time has passed, copies this socket's
 * settings to it and restarts it. OnPoolEnter clears the flag, so the next reuse spawns a fresh
 * trail.
 */
using UnityEngine;

public class TrailSocket : MonoBehaviour, IPoolable
{
    public GameObject TrailPrefab;

    public float TrailSpawnDelay = 0.0075f;
    public float Width = 0.015f;
    public float DistanceFromBullet = 0.021f;
    public bool UseOtherFadingMode = false;
    public float OtherFadingModeTime = 2f;
    protected bool trailEnabled = false;
    protected float spawnTime = 0.0f;
    protected TrailSimpleStretch trailComponent;

    public float MaxLength;

    public void Unpin()
    {
        if (trailComponent != null) trailComponent.Unpin();
    }

    public void Update()
    {
        // trailEnabled limits this to one spawn per pool cycle; with the default 0.0075 s delay,
        // the trail appears on the first Update at least 7.5 ms after OnPoolExit.
        if (trailEnabled == false && Time.time - spawnTime >= TrailSpawnDelay)
        {
            trailEnabled = true;
            GameObject trail = PoolerScript.Instance.GetObject(TrailPrefab);
            trail.transform.SetParent(this.transform);
            trail.transform.ResetLocalTransform();
            trailComponent = trail.GetComponent<TrailSimpleStretch>();
            trailComponent.maxLength = this.MaxLength;
            trailComponent.width = this.Width;

            trailComponent.distanceFromBullet = this.DistanceFromBullet;

            trailComponent.useOtherFadingMode = this.UseOtherFadingMode;
            trailComponent.OtherFadingModeTime = this.OtherFadingModeTime;

            trailComponent.reStart();

            trailComponent.GetComponent<PoolableObject>().StartRecording();
        }
    }

    #region IPoolable Members

    public void OnPoolEnter()
    {
        this.trailEnabled = false;
    }

    public void OnPoolExit()
    {
        spawnTime = Time.time;
    }

    public bool IsReady()
    {
        return true;
    }
    #endregion
}
