/*
 * Samples the baked Unity navigation mesh into a list of environment probes kept on a
 * ScriptableObject asset, one asset per scene. Bake seeds the random generator and measures the
 * nav mesh bounds. It then scatters random samples snapped onto the mesh and keeps only points
 * that a path can reach from the player or from any AI spawn point or factory. Nearby probes are
 * thinned as new ones arrive, and probes inside tactical boost areas take that area's multiplier.
 * LoadData fetches the saved asset for the active scene from Resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

[Serializable]
public class SHNavMesh : ScriptableObject
{
    /// <summary>
    /// Seeds UnityEngine.Random in Bake. When RandomSeed is set, Bake overwrites it with a fresh
    /// value first, so a fixed seed reproduces the same probe layout for an unchanged nav mesh.
    /// </summary>
    public int Seed = 0;
    public bool RandomSeed = true;
    public int ProbeDensity = 60;

    public List<EnvironmentProbe> EnvironmentProbes = new List<EnvironmentProbe>();

    public static void BuildNavMesh()
    {
    }

    public void Bake()
    {
        var player = GameObject.FindGameObjectWithTag("Player");

        EnvironmentProbes.Clear();

        if (RandomSeed)
        {
            Seed = UnityEngine.Random.Range(0, int.MaxValue);
        }

        // The random state is global, so anything that draws from UnityEngine.Random after Bake
        // continues from this seed.
        UnityEngine.Random.seed = Seed;

        // Only the triangulation's vertices feed a throwaway mesh, and its recalculated bounds
        // give the sampling box.
        var triangles = NavMesh.CalculateTriangulation();
        var mesh = new Mesh()
        {
            vertices = triangles.vertices,
        };
        mesh.RecalculateBounds();
        var meshBounds = mesh.bounds;
        // This is the larger horizontal half-size of the bounds. It is the snap search radius, so
        // a random point anywhere in the box can still reach the mesh.
        var maxExtent = mesh.bounds.extents.x > mesh.bounds.extents.z ? mesh.bounds.extents.x : mesh.bounds.extents.z;

        var spawnPoints = new List<GameObject>();
        // FindObjectsOfTypeAll also returns inactive objects, so disabled spawners still count as
        // path origins.
        var allSpawnPointsStatic = UnityEngine.Resources.FindObjectsOfTypeAll<PejAiSpawnerPoint>().ToList();
        for (int i = 0; i < allSpawnPointsStatic.Count; i++)
        {
            var spawnPoint = allSpawnPointsStatic[i];
            spawnPoints.Add(spawnPoint.gameObject);
        }
        var allFactoriesStatic = UnityEngine.Resources.FindObjectsOfTypeAll<BriraroAiFactory>().ToList();
        for (int i = 0; i < allFactoriesStatic.Count; i++)
        {
            var spawnPoint = allFactoriesStatic[i];
            spawnPoints.Add(spawnPoint.gameObject);
        }

        // For bounds extents of (30, 5, 40) the magnitude is about 50.25, which gives about 3015
        // samples at the default density of 60. The loop runs while i is below this float.
        float probeAmount = (meshBounds.extents.magnitude * ProbeDensity);

        for (int i = 0; i < probeAmount; i++)
        {
            // Picks a uniform random point in the box and snaps it to the nearest mesh point
            // within maxExtent, limited to area mask 1.
            bool hitResult = NavMesh.SamplePosition(new Vector3(UnityEngine.Random.Range(meshBounds.min.x, meshBounds.max.x),
                                                    UnityEngine.Random.Range(meshBounds.min.y, meshBounds.max.y),
                                                    UnityEngine.Random.Range(meshBounds.min.z, meshBounds.max.z)), out NavMeshHit hitInfo, maxExtent, 1);

            Vector3 playerPos = player.transform.position;
            // The player's position is lowered by 1.6 units before it is used as a path start.
            playerPos.y -= 1.6f;

            if (hitResult && IsPositionReachable(playerPos, hitInfo.position, spawnPoints))
            {
                // Any earlier probe within 1.5 units of the new one is dropped first, so the
                // latest sample in a cluster wins and kept probes always stay at least 1.5 apart.
                EnvironmentProbes.RemoveAll(p => Vector3.Distance(p.Position, hitInfo.position) < 1.5f);
                EnvironmentProbes.Add(new EnvironmentProbe(hitInfo.position));
            }
        }
        // Each probe inside a boost area takes that area's multiplier. Where areas overlap, the
        // one found last wins.
        var allAreasStatic = Resources.FindObjectsOfTypeAll<BriraroAiTacticalBoostArea>().ToList();
        foreach (var area in allAreasStatic)
        {
            foreach (var environmentProbe in EnvironmentProbes)
            {
                if (area.IsPointInsideArea(environmentProbe.Position))
                {
                    environmentProbe.Multiplier = area.Multiplier;
                }
            }
        }
    }

    /// <summary>
    /// Returns true when a complete path reaches position from the player, or else from the first
    /// spawn point that reaches it. The same NavMeshPath object is reused for every attempt.
    /// </summary>
    public bool IsPositionReachable(Vector3 playerPosition, Vector3 position, List<GameObject> spawnPoints)
    {
        NavMeshPath path = new NavMeshPath();

        // CalculatePath also succeeds for partial paths, so the last corner must land within 0.02
        // of the target for the point to count as reachable.
        bool isReachable = NavMesh.CalculatePath(playerPosition, position, NavMesh.AllAreas, path) && Vector3.Distance(path.corners[path.corners.Length - 1], position) < 0.02f;
        if (isReachable)
        {
            return true;
        }
        for (int i = 0; i < spawnPoints.Count; i++)
        {
            bool isReachableFromSpawn = NavMesh.CalculatePath(spawnPoints[i].transform.position, position, NavMesh.AllAreas, path) && Vector3.Distance(path.corners[path.corners.Length - 1], position) < 0.02f;
            isReachable |= isReachableFromSpawn;
            if (isReachable)
            {
                break;
            }
        }

        return isReachable;
    }

    /// <summary>
    /// Created lazily on first access as bold, middle-left aligned text, and shared by all
    /// instances.
    /// </summary>
    public static GUIStyle GUIStyle
    {
        get
        {
            if (guiStyle == null)
            {
                guiStyle = new GUIStyle();
                guiStyle.alignment = TextAnchor.MiddleLeft;
                guiStyle.fontStyle = FontStyle.Bold;
            }
            return guiStyle;
        }
    }

    private static GUIStyle guiStyle;


    public void DrawDebug()
    {
    }

    public void SaveData()
    {
    }

    public static SHNavMesh LoadData()
    {
        // The asset must sit under a Resources folder and be named after the scene, so scene Docks
        // loads SHNavMesh/DocksSHNavMesh. Resources.Load returns null when no such asset exists.
        return Resources.Load<SHNavMesh>($"SHNavMesh/{SceneManager.GetActiveScene().name}SHNavMesh");
    }
}
