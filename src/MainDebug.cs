/*
 * Debug tooling that runs beside the game. Start picks the LOW or HIGH shader keyword set and,
 * when useGraphLogs is on, prepares the Graph styles and the Timescale and Real FPS logs that
 * Update later feeds. Update handles hotkeys only while active is true, then reports the frame
 * rate. The static drawing helpers can be called from anywhere and draw through Debug.DrawLine or
 * short-lived testPoint prefabs. Graph is disposed when the application quits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InControl;
using Rapid.Tools;
using UnityEngine;
using Random = UnityEngine.Random;

public class MainDebug : MonoBehaviour
{
	/// <summary>
	/// Defaults to Debug.isDebugBuild, so the hotkeys in Update stay off in release builds unless
	/// this is set.
	/// </summary>
	public static bool active = Debug.isDebugBuild;

	public static bool isWeaponDebugActive;

	public static bool isShatteringActive = true;

	public static bool useGraphLogs;

	public static bool leaveShatters = true;

	public static bool UnlockAllLevels;

	public static bool AnalyticsActive = true;

	public static bool hideUI;

	public static bool allowParticles = true;

	public static int maxParticleLights = 100;

	public static int optimalParticleLights = 30;

	public static int maxParticles = 1500;

	public static bool allowGlassShatter = true;

	public static bool godmodeActive;

	public static bool forcePotatoCamera;

	private static readonly List<TemporaryLabel> TemporaryLabels = new List<TemporaryLabel>();

	public bool LowQuaity;

	public GUIStyle Style;

	private int frameCount;

	private float fastestDelta = 1;

	private float slowestDelta;

	private float lastAvgTime;

	private string fpsString;

	// Use this for initialization
	void Start()
	{
		// One keyword is enabled and the other disabled, so shaders never see both LOW and HIGH at
		// once.
		if (LowQuaity)
		{
			Shader.EnableKeyword("LOW");
			Shader.DisableKeyword("HIGH");
		}
		else
		{
			Shader.EnableKeyword("HIGH");
			Shader.DisableKeyword("LOW");
		}

		if (useGraphLogs)
		{
			Graph.Initialize();

			// Styles and logs are added only while the graph holds a single style, so a repeated
			// Start does not register them twice.
			if (Graph.Instance != null && Graph.Instance.Styles.Count == 1)
			{
				Graph.Instance.AddStyle(new GraphLogStyle("blue", new Color(.6f, .6f, .9f), Color.cyan, new Color(0.22f, 0.63f, 0.92f, 1f)));
				Graph.Instance.AddStyle(new GraphLogStyle("green", new Color(.5f, .8f, .5f), Color.green, new Color(0.63f, 0.95f, 0.3f, 1f), new Color(0.95f, 0.6f, 0.55f, 0.5f), new Color(0.85f, 0.95f, 0.55f, 0.5f)));

				Graph.Instance.CreateLog("Timescale", new[] {"ts"}, "blue");
				Graph.Instance.CreateLog("Real FPS", new[] {"avg", "30FPS", "60FPS"}, "green");
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (active)
		{
			if (Input.GetKeyDown(KeyCode.K))
			{
				// ToList takes a snapshot of the bodies found now, and the loop walks it from the
				// end.
				var enemies = FindObjectsOfType<PejAiBody>().ToList();
				for (var i = enemies.Count - 1; i >= 0; i--)
					enemies[i].Explode();
			}

			if (Input.GetKeyDown(KeyCode.F12))
			{
				// The next level is unlocked before its info is fetched and launched, so the
				// launch targets a level that is already unlocked.
				SHGUI.current.TurnBackgroundOn();
				LevelSetup.UnlockNextLevel();
				SHGUI.current.LaunchLevelViaApp(LevelSetup.GetNextLevelInfo());
			}

			if (Input.GetKeyDown(KeyCode.F11))
			{
				hideUI = !hideUI;
				// A confirmation is shown only when the UI comes back on.
				if (!hideUI) TextManager.DisplayQuick("#UI;ON", 0.4f);
			}

			if (Input.GetKeyDown(KeyCode.G) || InputManager.ActiveDevice.LeftBumper.WasPressed)
			{
				godmodeActive = !godmodeActive;
				TextManager.DisplayQuick(godmodeActive ? "#God;#mode;ON" : "#God;#mode;OFF", 0.4f);
			}

			DisplayRealFPS();
		}

		if (useGraphLogs)
		{
			DisplayTimescaleGraph();
		}
	}

	void OnDrawGizmos()
	{
	}

	void OnApplicationQuit()
	{
		Graph.Dispose();
	}

	private void DisplayRealFPS()
	{
		if (useGraphLogs)
		{
			// The two extra values feed the 30FPS and 60FPS series as fixed reference lines beside
			// the running average.
			Graph.Log("Real FPS", frameCount / (Time.realtimeSinceStartup - lastAvgTime), 30, 60);
		}

		// Starts a new one-second counting window, clearing the frame count and the delta
		// extremes.
		if (Time.realtimeSinceStartup - lastAvgTime > 1)
		{
			lastAvgTime = Time.realtimeSinceStartup;
			slowestDelta = 0;
			fastestDelta = 1.0f;
			frameCount = 0;
		}

		// Frames counted divided by seconds since the window began, so 45 frames in 0.75 s reads
		// as 60.
		DebugText.WriteFloat("FPS", frameCount / (Time.realtimeSinceStartup - lastAvgTime));

		frameCount++;

		if (Time.unscaledDeltaTime > slowestDelta)
		{
			slowestDelta = Time.unscaledDeltaTime;
		}

		if (Time.unscaledDeltaTime < fastestDelta)
		{
			fastestDelta = Time.unscaledDeltaTime;
		}
	}

	private void DisplayTimescaleGraph()
	{
		Graph.Log("Timescale", Time.timeScale);

		if (Input.GetMouseButtonDown(0))
		{
			Graph.LogEvent("Timescale", "LMB", Color.black);
		}

		if (Input.GetMouseButtonDown(1))
		{
			Graph.LogEvent("Timescale", "RMB", Color.white);
		}
	}

	public static void CreateCollisionMarkers(Collision col, int markers = 0, float destroyAfter = 5f, bool breakAfterInstantiation = false)
	{
		var colors = new[] {"red", "green", "blue", "yellow", "pink"};

		var count = col.contacts.Count();

		// A nonzero markers value replaces the contact count as the number of markers spawned.
		if (markers != 0) count = markers;

		for (var i = 0; i < count; i++)
		{
			var spawned = Instantiate(Resources.Load("Prefabs/Decals/testPoint"), col.contacts[i].point, col.collider.transform.rotation) as GameObject;
			// Marker i takes the i-th colour name, which picks its material from the debug
			// materials folder.
			spawned.GetComponent<Renderer>().material = Resources.Load("Materials/Debug Materials/" + colors[i]) as Material;
			Destroy(spawned, destroyAfter);
		}

		// Debug.Break pauses the editor right after the markers appear, so they can be inspected.
		if (breakAfterInstantiation)
			Debug.Break();
	}

	public static void DrawLineWithPoints(Vector3 from, Vector3 to)
	{
		DrawLineWithPoints(from, to, Color.red);
	}

	public static void DrawLineWithPoints(Vector3 from, Vector3 to, Color color)
	{
		// The line and both end markers disappear after the same half second.
		var destroyAfter = 0.5f;
		Debug.DrawLine(from, to, color, destroyAfter);

		var spawned = Instantiate(Resources.Load("Prefabs/Decals/testPoint"), from, Quaternion.identity) as GameObject;
		if (spawned != null)
		{
			// The start point is marked red and the end point green.
			spawned.GetComponent<Renderer>().material = Resources.Load("Materials/Debug Materials/red") as Material;
			Destroy(spawned, destroyAfter);
		}

		spawned = Instantiate(Resources.Load("Prefabs/Decals/testPoint"), to, Quaternion.identity) as GameObject;
		if (spawned != null)
		{
			spawned.GetComponent<Renderer>().material = Resources.Load("Materials/Debug Materials/green") as Material;
			Destroy(spawned, destroyAfter);
		}
	}

	public static void DrawPlane(Vector3 position, Vector3 normal, float duration = 1)
	{
		DrawPlane(position, normal, duration, Color.green, Color.red);
	}

	public static void DrawPoint(Vector3 point)
	{
		DrawPoint(point, Color.green, 1, 1);
	}

	public static void DrawPoint(Vector3 point, Color color, float size, float duration = 0.0f)
	{
		// Each line is size long and centred on the point, so size 1 spans 0.5 either side along
		// each axis.
		Debug.DrawLine(point + Vector3.up * size / 2.0f, point - Vector3.up * size / 2.0f, color, duration);
		Debug.DrawLine(point + Vector3.left * size / 2.0f, point - Vector3.left * size / 2.0f, color, duration);
		Debug.DrawLine(point + Vector3.forward * size / 2.0f, point - Vector3.forward * size / 2.0f, color, duration);
	}

	public static void DrawPlane(Vector3 position, Vector3 normal, float duration, Color planeColor, Color normalColor)
	{
		Vector3 v3;

		// A cross product with a parallel vector is zero, so a normal pointing along forward is
		// crossed with up instead.
		if (normal.normalized != Vector3.forward)
		{
			// v3 lies in the plane and has the same length as the normal, so the drawn square
			// grows with the normal's magnitude.
			v3 = Vector3.Cross(normal, Vector3.forward).normalized * normal.magnitude;
		}
		else
		{
			v3 = Vector3.Cross(normal, Vector3.up).normalized * normal.magnitude;
		}

		var corner0 = position + v3;
		var corner2 = position - v3;

		// Rotating 90° about the normal gives the other half-diagonal. For a normal of (0,1,0) at
		// the origin, the corners are (1,0,0), (0,0,-1), (-1,0,0) and (0,0,1).
		v3 = Quaternion.AngleAxis(90, normal) * v3;

		var corner1 = position + v3;
		var corner3 = position - v3;

		// Draws both diagonals, then the four edges, then the normal as a ray from the centre.
		Debug.DrawLine(corner0, corner2, planeColor, duration);
		Debug.DrawLine(corner1, corner3, planeColor, duration);
		Debug.DrawLine(corner0, corner1, planeColor, duration);
		Debug.DrawLine(corner1, corner2, planeColor, duration);
		Debug.DrawLine(corner2, corner3, planeColor, duration);
		Debug.DrawLine(corner3, corner0, planeColor, duration);
		Debug.DrawRay(position, normal, normalColor, duration);
	}

	/// <summary>
	/// Holds a label's position, text, expiry time and whether it has been drawn yet.
	/// </summary>
	private class TemporaryLabel
	{
		public Vector3 Location { get; set; }

		public string Text { get; set; }

		public double RemoveAfter { get; set; }

		public bool WasDrawnAtLeastOnce { get; set; }
	}
}
