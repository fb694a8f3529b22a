/*
 * Drives a pooled spline trail: it follows Parent, sets the renderer's maxLength from
 * LengthAnimation each frame, and returns itself to the pool once the animation stops.
 */
using UnityEngine;

public class TrailController : MonoBehaviour, IPoolable
{
    public Utilities.AnimationCurveEx LengthAnimation = new Utilities.AnimationCurveEx();
    public SplineTrailRenderer SplineTrailRenderer;
    public Transform Parent;

    void Update()
    {
        if (Parent != null)
        {
            this.transform.position = Parent.position;
            this.transform.rotation = Parent.rotation;
        }

        LengthAnimation.Update();
        this.SplineTrailRenderer.maxLength = LengthAnimation.Value;
        if (LengthAnimation.State == Utilities.AnimationCurveExState.Stopped)
            PoolerScript.Instance.PoolObject(this.gameObject);
    }

    #region IPoolable Members

    public void OnPoolEnter()
    {
    }

    public void OnPoolExit()
    {
        // Restarting the curve on leaving the pool lets the same object replay its length
        // animation on each reuse.
        LengthAnimation.Play();
    }

    public bool IsReady()
    {
        return true;
    }
    #endregion
}
