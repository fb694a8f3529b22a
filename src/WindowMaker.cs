/*
 * Holds settings, buffers and flags for building a glass pane, with a BreakGlass component
 * required on the same object and the script active in edit mode as well.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
[RequireComponent(typeof(BreakGlass))]
public class WindowMaker : MonoBehaviour
{
	Mesh glassMesh;
	[HideInInspector]
	public Bounds MeshBounds;
	public LayerMask Enviro;

	[HideInInspector]
	public bool RevertSide;
	[HideInInspector]
	public bool RevertBack;
	public bool initialized;

	public int RaysAmount = 100;
	public float ShatterDensity = 4f;
	public float AngleThreshold = 10f;
	public float DistanceThreshold = 0.5f;
	List<Vector3> EnviroHits = new List<Vector3>();
	List<Vector3> GlassCorners = new List<Vector3>();


	[HideInInspector]
	public bool RevertFront = true;

	public float Thickness = 0.01f;

	/// <summary>
	/// A point with a visited mark.
	/// </summary>
	class Vert
	{
		public Vector3 position;
		public bool visited;
	}

}
