/*
 * Holds a spline point's position, its distance from the start of the spline, and eleven sub-knot
 * slots; a distance of -1 marks it as not yet computed, which Invalidate restores.
 */
using UnityEngine;

[System.Serializable]
public class Knot
{
	public Vector3 position;
	public float distanceFromStart = -1f;
	public CatmullRomSpline.SubKnot[] subKnots = new CatmullRomSpline.SubKnot[11];

	public Knot(Vector3 position)
	{
		this.position = position;
	}

	public void Invalidate()
	{
		this.distanceFromStart = -1f;
	}
}
