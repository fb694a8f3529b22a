// Stand-in for the Spline Trail Renderer asset (SplineTrailRenderer, CatmullRomSpline.SubKnot for its Knot): keeps the
// trail's settings; draws nothing.
using UnityEngine;

public class SplineTrailRenderer : MonoBehaviour
{
    public float maxLength = 50f;
}

public class CatmullRomSpline
{
    public struct SubKnot { }
}
