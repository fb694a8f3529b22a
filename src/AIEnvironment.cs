/*
 * Keeps a shared set of navmesh sample points (probes) that AI agents use to choose positions
 * relative to the player. Start builds the list once per level, from SHNavMesh.LoadData or by
 * random navmesh sampling, and stores it statically so reloading the same level skips the rebuild.
 * Update rescores a few random probes each frame; a probe scores above zero only when it has line
 * of sight to the player and no other AI occupies or targets it. The Pick methods filter probes by
 * that score and by path reachability, returning a probe position or, on failure, the start
 * location with a null probe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Random = UnityEngine.Random;

/// <summary>
/// A candidate position on the navmesh with its latest scoring results; AIEnvironment rewrites the
/// score and sight flag, while IsTaken is cleared in AIEnvironment.Start and read by
/// LocationPicker.
/// </summary>
[Serializable]
public class EnvironmentProbe
{
    public Vector3 Position;

    /// <summary>
    /// Raw score as last assigned; reads go through TacticalUtility, which scales it by Multiplier.
    /// </summary>
    private float tacticalUtility;

    public float Multiplier = 1.0f;

    public bool LineOfSightToPlayer
    {
        get;
        set;
    }

    public bool ObstacleOnWayToPlayer
    {
        get;
        set;
    }

    public bool IsTaken
    {
        get;
        set;
    }

    /// <summary>
    /// Assigning stores the raw value and reading returns it times Multiplier, so raw 0.5 with
    /// Multiplier 2 reads as 1.0, and assigning 0 reads as 0 whatever the multiplier.
    /// </summary>
    public float TacticalUtility
    {
        get
        {
            return tacticalUtility * Multiplier;
        }
        set
        {
            tacticalUtility = value;
        }
    }

    public EnvironmentProbe(Vector3 position)
    {
        Position = position;
    }
}

public class AIEnvironment : MonoBehaviour
{
    /// <summary>
    /// Agents counted for probe occupancy and for splitting the path budget; Update drops destroyed
    /// and disabled entries.
    /// </summary>
    private List<BriraroAiController> _ais = new List<BriraroAiController>();
    private List<BriraroAiCampingPoint> campingPoints = new List<BriraroAiCampingPoint>();

    public float AIEyeHeight = 1.4f;

    public float AIVisionRange = 50;

    public int MaximumPathCalculationsPerFrame = 40;

    public int ProbeDensity = 1;

    public int ProbesUpdatedPerFrame = 10;

	public bool encourageHidingBehindLowObstacles = true;

    private int _probeUpdateCursor;

    /// <summary>
    /// Static so the probes outlive scene reloads; together with LastPreparedLevel this lets Start
    /// reuse them instead of sampling again.
    /// </summary>
    private static List<EnvironmentProbe> _environmentProbes = new List<EnvironmentProbe>();

    public GameObject Player;

    public LayerMask LayersAICanSee;

    public bool DrawDebug;
    public static AIEnvironment Instance { get; private set; }

    /// <summary>
    /// Name of the level whose probes are currently in the static list, set after each build.
    /// </summary>
    public static string LastPreparedLevel = "";

    public static List<EnvironmentProbe> GetEnvironmentProbes()
    {
        return _environmentProbes;
    }

    /// <summary>
    /// Only the first instance to wake becomes Instance; later ones still look up the tagged player
    /// but do not replace the singleton.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        Player = GameObject.FindGameObjectWithTag("Player");
        PejAiAnimator.Init();
    }

    private void Start()
    {
        // Runs on every Start, including same-level reloads: occupancy flags from the previous run
        // are cleared and each existing probe is rescored against the current player.
        if (_environmentProbes != null)
        {
            for (int i = 0; i < _environmentProbes.Count; i++)
            {
                _environmentProbes[i].IsTaken = false;
                UpdateProbe(_environmentProbes[i]);
            }
        }

        // Reloading the level that built the current probes keeps them and skips sampling.
        if (LastPreparedLevel == Application.loadedLevelName)
        {
            return;
        }

        // trying to load data from the hard drive
        var shNavMesh = SHNavMesh.LoadData();
        if (shNavMesh != null)
        {
            _environmentProbes = shNavMesh.EnvironmentProbes;
        }
        else
        {
            // no NavMesh data on the hard drive
            // we have to process the data on our own

            _environmentProbes = new List<EnvironmentProbe>();
            // The triangulation is used only for its vertex bounds, which give the box that random
            // samples are drawn from.
            var triangulation = NavMesh.CalculateTriangulation();

            var mesh = new Mesh();
            mesh.vertices = triangulation.vertices;
            mesh.RecalculateBounds();
            var bounds = mesh.bounds;

            // Snap radius is the larger horizontal half-extent; for example, extents x 30 and z 40
            // give a radius of 40.
            float sampleDistance = mesh.bounds.extents.x > mesh.bounds.extents.z
                ? mesh.bounds.extents.x
                : mesh.bounds.extents.z;

            // adding all spawnpoints
            List<PejAiSpawnerPoint> pejAiSpawnerPoints = Resources.FindObjectsOfTypeAll<PejAiSpawnerPoint>().ToList();
            // Spawners and factories are gathered before sampling because IsPositionReachable
            // falls back to them as path origins; FindObjectsOfTypeAll also returns inactive
            // objects.
            for (int i = 0; i < pejAiSpawnerPoints.Count; i++)
            {
                PejAiSpawnerPoint pejAiSpawnerPoint = pejAiSpawnerPoints[i];
                spawnPoints.Add(pejAiSpawnerPoint.gameObject);
            }
            List<BriraroAiFactory> pejAiFactories = Resources.FindObjectsOfTypeAll<BriraroAiFactory>().ToList();
            for (int i = 0; i < pejAiFactories.Count; i++)
            {
                BriraroAiFactory pejAiFactory = pejAiFactories[i];
                spawnPoints.Add(pejAiFactory.gameObject);
            }

            // Sample count grows with the bounds' half-diagonal: extents (30, 5, 40) have
            // magnitude about 50.2, so the loop runs 51 times at density 1, and rejected samples
            // add nothing.
            var probeCount = bounds.extents.magnitude * ProbeDensity;

            for (int i = 0; i < probeCount; i++)
            {
                NavMeshHit hit;
                var result = NavMesh.SamplePosition(new Vector3(
                    Random.Range(bounds.min.x, bounds.max.x),
                    Random.Range(bounds.min.y, bounds.max.y),
                    Random.Range(bounds.min.z, bounds.max.z)),
                    out hit, sampleDistance, 1);

                // Paths start 1.6 units below the player's transform, the same offset
                // UpdateProbe's height term adds back to a probe.
                Vector3 playerPosition = this.Player.transform.position;
                playerPosition.y -= 1.6f;

                if (result && IsPositionReachable(playerPosition, hit.position))
                {
                    // Each accepted sample evicts any probe closer than 1.5 units before being
                    // added, so all probes stay at least 1.5 apart and the later sample wins a
                    // cluster.
                    _environmentProbes.RemoveAll(p => Vector3.Distance(p.Position, hit.position) < 1.5f);
                    _environmentProbes.Add(new EnvironmentProbe(hit.position));
                }
            }
        }

        LastPreparedLevel = Application.loadedLevelName;

        if (DrawDebug)
        {
            for (int i = 0; i < _environmentProbes.Count; i++)
            {
                var p = _environmentProbes[i];
                Debug.DrawLine(p.Position, new Vector3(p.Position.x, p.Position.y + 2, p.Position.z), Color.blue, 1);
            }
        }
    }

    /// <summary>
    /// A position counts as reachable if a navmesh path from the player or from any collected spawn
    /// point ends within 0.02 units of it; a path that stops short of it fails the check.
    /// </summary>
    public bool IsPositionReachable(Vector3 playerPosition, Vector3 position)
    {
        NavMeshPath navMeshPath = new NavMeshPath();

        bool reachable = NavMesh.CalculatePath(playerPosition, position, NavMesh.AllAreas, navMeshPath) &&
                      Vector3.Distance(navMeshPath.corners[navMeshPath.corners.Length - 1], position) < 0.02f;

        if (reachable)
        {
            return true;
        }

        // spawnPoints is filled only in the sampling branch of Start; the same NavMeshPath is
        // reused for each origin and the loop stops at the first success.
        for (int i = 0; i < spawnPoints.Count; i++)
        {
            var v = NavMesh.CalculatePath(spawnPoints[i].transform.position, position, NavMesh.AllAreas,
                navMeshPath) &&
                    Vector3.Distance(navMeshPath.corners[navMeshPath.corners.Length - 1], position) < 0.02f;
            reachable |= v;

            if (reachable)
            {
                break;
            }
        }

        return reachable;
    }

    public void DrawPath(NavMeshPath path, Color col)
    {
        for (var i = 0; i < path.corners.Length - 1; i++)
            Debug.DrawLine(path.corners[i], path.corners[i + 1], col, 10);
    }

    public void RegisterAI(BriraroAiController ai)
    {
        _ais.Add(ai);
    }

    public void RemoveAI(BriraroAiController ai)
    {
        _ais.Remove(ai);
    }

    private void Update()
    {
        if (_environmentProbes.Count == 0)
        {
            return;
        }

        // Destroyed components compare equal to null under Unity's overload, so they are pruned
        // before UpdateProbe reads their transforms; disabled agents are removed and must register
        // again.
        _ais.RemoveAll(ai => ai == null || ai.transform == null);
        _ais.RemoveAll(ai => !ai.enabled);

        // Probes are drawn at random with replacement, so one may be rescored twice in a frame;
        // with 200 probes and 10 per frame a probe waits about 20 frames on average.
        for (int i = 0; i < ProbesUpdatedPerFrame; i++)
        {
            this.UpdateProbe(_environmentProbes[Random.Range(0, _environmentProbes.Count)]);
            _probeUpdateCursor++;
        }
    }

    /// <summary>
    /// Scores one probe: 0 without line of sight to the player or when another agent holds the
    /// spot, otherwise a distance-based value in [0, 1], stored raw so Multiplier still scales what
    /// readers see.
    /// </summary>
    public void UpdateProbe(EnvironmentProbe probe)
    {
        probe.LineOfSightToPlayer = this.IsPlayerInSight(probe.Position);
        if (!probe.LineOfSightToPlayer)
        {
            probe.TacticalUtility = 0;
            return;
        }

        bool ENtakenSpot = false;
        for (int i = 0; i < _ais.Count; i++)
        {
            var ai = _ais[i];
            if (ai.transform == null)
            {
                continue;
            }

            // A spot is held when an agent stands within 0.75 units of it or navigates to within
            // 0.75 units of it; the agent whose CurrentProbe is this probe is ignored so its own
            // spot keeps its score.
            if (Vector3.Distance(ai.transform.position, probe.Position) < 0.75f ||
                Vector3.Distance(ai.NavigationTarget.position, probe.Position) < 0.75)
            {
                if (ai.CurrentProbe != probe)
                {
                    ENtakenSpot = true;
                    break;
                }
            }
        }
        if (ENtakenSpot)
        {
            probe.TacticalUtility = 0;
            return;
        }

        Vector3 probeWithoutY = new Vector3(probe.Position.x, 0, probe.Position.z);
        Vector3 playerWithoutY = new Vector3(Player.transform.position.x, 0, Player.transform.position.z);
        // Peaks at a horizontal distance of 2.5 units and falls by 1/30 per unit either way: 2.5
        // gives 1, 0 gives about 0.92, 17.5 gives 0.5, and 32.5 or more gives 0.
        float distanceToPlayerUtility = Mathf.Clamp01(1.0f - Mathf.Abs(2.5f - (probeWithoutY - playerWithoutY).magnitude) / 30f);
        float distanceToPlayerWeight = 3;

        // Yaw part of the rotation from the player's facing to the probe direction, folded from
        // 0..360 into -180..180 so its absolute value measures how far off-axis the probe lies.
        float angleToPlayer = Quaternion.FromToRotation(Player.transform.forward, (probe.Position - Player.transform.position).normalized).eulerAngles.y; 
        if (angleToPlayer > 180)
        {
            angleToPlayer = angleToPlayer - 360;
        }
        if (angleToPlayer < -180)
        {
            angleToPlayer = angleToPlayer + 360;
        }
        float angleToPlayerUtility = Mathf.Abs(angleToPlayer) / 180;
        float angleToPlayerWeight = 0;

        float playerYPositionDistance = Mathf.Clamp(probe.Position.y + 1.6f - Player.transform.position.y, -0.5f, 1);
        float playerYPositionWeight = 0.5f;
        playerYPositionWeight = 0;

        // Weighted average of the distance and angle terms plus a height bonus; with
        // angleToPlayerWeight and playerYPositionWeight at 0 as set above, the score equals
        // distanceToPlayerUtility, for example 0.5 at 17.5 units.
        probe.TacticalUtility =
            (distanceToPlayerUtility * distanceToPlayerWeight + angleToPlayerUtility * angleToPlayerWeight) /
            (distanceToPlayerWeight + angleToPlayerWeight) +
            playerYPositionDistance * playerYPositionWeight;
    }

    public void CleanupAI()
    {
        this._ais.Clear();
    }

    /// <summary>
    /// True when the navmesh ray from location toward the player is stopped by a navmesh edge
    /// before reaching the player.
    /// </summary>
    public bool IsObstacleOnLineToPlayer(Vector3 location)
    {
        NavMeshHit hit;
        return NavMesh.Raycast(location, Player.transform.position, out hit, 1);
    }

    /// <summary>
    /// Casts from eye height above location toward the player, limited to AIVisionRange and
    /// LayersAICanSee; only a first hit on the player's own collider or one directly under it
    /// counts, so a nearer wall or a deeper child collider yields false.
    /// </summary>
    public bool IsPlayerInSight(Vector3 location)
    {
        var aiPosition = location + new Vector3(0, AIEyeHeight, 0);
        var playerDirection = (Player.transform.position - aiPosition).normalized;
        RaycastHit rhit;
        if (
            Physics.Raycast(
                aiPosition,
                playerDirection,
                out rhit,
                AIVisionRange,
                LayersAICanSee)
        )
        {
            if (rhit.collider.transform == Player.transform || rhit.collider.transform.parent == Player.transform)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Requires the point to project inside the main camera's screen rectangle, then applies the
    /// same eye-height ray test as IsPlayerInSight; with no main camera it returns false.
    /// </summary>
    public bool IsSeenByPlayer(Vector3 location)
    {
        if (Camera.main == null)
        {
            return false;
        }

        var screenPoint = Camera.main.WorldToScreenPoint(location);
        if (screenPoint.x < 0 || screenPoint.y < 0 || screenPoint.x > Screen.width || screenPoint.y > Screen.height)
        {
            return false;
        }

        return IsPlayerInSight(location);
    }

    /// <summary>
    /// Chooses the probe nearest to startLocation by straight-line distance among those with
    /// positive utility, farther than minimumDistance from targetPosition and with a navmesh path;
    /// only CalculatePath's return value is tested, not path.status. With no candidate, probe
    /// becomes null and startLocation is returned.
    /// </summary>
    public Vector3 PickNearestGoodLocation(Vector3 startLocation, ref EnvironmentProbe probe, float minimumDistance, Vector3 targetPosition)
    {
        var path = new NavMeshPath();
        List<EnvironmentProbe> probesen = new List<EnvironmentProbe>();
        for (int i = 0; i < _environmentProbes.Count; i++)
        {
            EnvironmentProbe p = _environmentProbes[i];
            if (p.TacticalUtility > 0 &&
                Vector3.Distance(targetPosition, p.Position) > minimumDistance && NavMesh.CalculatePath(startLocation, p.Position,
                    NavMesh.AllAreas, path))
            {
                probesen.Add(p);
            }
        }

        probesen.Sort((environmentProbe, probe1) =>
            Vector3.Distance(environmentProbe.Position, startLocation).CompareTo(
            Vector3.Distance(probe1.Position, startLocation)));

        if (probesen.Count == 0)
        {
            probe = null;
            return startLocation;
        }

        probe = probesen[0];
        return probe.Position;
    }

    /// <summary>
    /// Candidates are sorted by straight-line distance and the nearest one reaching a utility
    /// threshold wins, with the threshold relaxed step by step.
    /// </summary>
    public Vector3 PickGoodLocation(Vector3 startLocation, ref EnvironmentProbe probe, bool forceChange = false)
    {
        var path = new NavMeshPath();
        float minimalDefaultUtility = 0.9f;

        // Zeroing the current probe's score makes it fail the utility filter below so another
        // probe is chosen; Update may later restore the score.
        if (probe != null & forceChange)
        {
            probe.TacticalUtility = 0;
        }

        List<EnvironmentProbe> probesen = new List<EnvironmentProbe>();
        for (int i = 0; i < _environmentProbes.Count; i++)
        {
            EnvironmentProbe tacticalProbe = _environmentProbes[i];
            if (tacticalProbe.TacticalUtility > 0f && NavMesh.CalculatePath(startLocation, tacticalProbe.Position, NavMesh.AllAreas,
                    path))
            {
                probesen.Add(tacticalProbe);
            }
        }

        probesen.Sort((environmentProbe, probe1) =>
            Vector3.Distance(environmentProbe.Position, startLocation).CompareTo(
            Vector3.Distance(probe1.Position, startLocation)));

        // Ten rounds with the threshold falling by a factor 0.8: 0.9, 0.72, 0.576 and so on down
        // to about 0.121. Each round rescores its candidate because stored scores may be stale,
        // and a candidate whose fresh score drops under the threshold is rejected only for that
        // round.
        for (int i = 0; i < 10; i++)
        {
            EnvironmentProbe foundGoodProbe = null;
            for (int j = 0; j < probesen.Count; j++)
            {
                EnvironmentProbe tacticalProbe = probesen[j];
                if (tacticalProbe.TacticalUtility >= minimalDefaultUtility)
                {
                    foundGoodProbe = tacticalProbe;
                    break;
                }
            }

            if (foundGoodProbe != null)
            {
                UpdateProbe(foundGoodProbe);
                if (foundGoodProbe.TacticalUtility >= minimalDefaultUtility)
                {
                    probe = foundGoodProbe;
                    return foundGoodProbe.Position;
                }
            }

            minimalDefaultUtility *= 0.8f;
        }

        probe = null;
        return startLocation;
    }

    /// <summary>
    /// Uniformly picks one probe with positive utility among those reachable by a complete path;
    /// each probe costs one path calculation.
    /// </summary>
    public Vector3 PickRandomLocation(Vector3 startLocation, out EnvironmentProbe probe)
    {
        var path = new NavMeshPath();

        List<EnvironmentProbe> probesen = new List<EnvironmentProbe>();

        for (int i = 0; i < _environmentProbes.Count; i++)
        {
            EnvironmentProbe p = _environmentProbes[i];
            NavMesh.CalculatePath(startLocation, p.Position, NavMesh.AllAreas, path);

            if (path.status == NavMeshPathStatus.PathComplete && p.TacticalUtility > 0)
            {
                probesen.Add(p);
            }
        }

        if (probesen.Count() > 0)
        {
            probe = probesen.ElementAt(Random.Range(0, probesen.Count()));
            return probe.Position;
        }

        probe = null;
        return startLocation;
    }

    /// <summary>
    /// Among probes with a complete path, keeps those within tacticalUtilityThreshold of the lowest
    /// utility, then those within distanceThreshold of the farthest of them, and picks one at
    /// random; for example, a minimum of 0.05 keeps scores below 0.15, and a farthest distance of
    /// 20 keeps probes beyond 17 units.
    /// </summary>
    public Vector3 PickWorstLocation(Vector3 startLocation, out EnvironmentProbe probe,
        float tacticalUtilityThreshold = 0.1f, float distanceThreshold = 3.0f)
    {
        // The minimum starts at 1.0, so if every reachable probe scores 1.0 or more the cutoff
        // becomes 1.0 plus the threshold.
        float minimumTacticalUtility = 1.0f;
        float maximallDistance = 0.0f;

        var path = new NavMeshPath();
        List<EnvironmentProbe> pool = new List<EnvironmentProbe>();
        List<EnvironmentProbe> farEnoughProbes = new List<EnvironmentProbe>();
        probe = null;

        // calculate minimum tactical utility from paths and remember it
        for (int i = 0; i < _environmentProbes.Count; i++)
        {
            EnvironmentProbe p = _environmentProbes[i];
            if (NavMesh.CalculatePath(startLocation, p.Position, NavMesh.AllAreas, path)
                && path.status == NavMeshPathStatus.PathComplete)
            {
                pool.Add(p);
                if (p.TacticalUtility < minimumTacticalUtility)
                {
                    minimumTacticalUtility = p.TacticalUtility;
                }
            }
        }

        if (pool.Count > 0)
        {
            // create a new pool containing all probes with tacticalUtility lower
            // than minimumTacticalUtility + tacticalUtilityThreshold
            for (int i = 0; i < pool.Count; i++)
            {
                EnvironmentProbe p = pool[i];
                if (p.TacticalUtility < minimumTacticalUtility + tacticalUtilityThreshold)
                {
                    farEnoughProbes.Add(p);

                    // remember maximum distance
                    if (Vector3.Distance(startLocation, p.Position) > maximallDistance)
                    {
                        maximallDistance = Vector3.Distance(startLocation, p.Position);
                    }
                }
            }

            pool.Clear();

            if (farEnoughProbes.Count > 0)
            {
				for (int i = 0; i < farEnoughProbes.Count; i++)
				{
					EnvironmentProbe p = farEnoughProbes[i];
					if (Vector3.Distance(startLocation, p.Position) > maximallDistance - distanceThreshold)
					{
						pool.Add(p);
					}
				}

				// With a positive distanceThreshold the farthest kept probe always passes the
				// distance test, so pool is not empty here.
				probe = pool.ElementAt(Random.Range(0, pool.Count()));
            }
        }

        if (probe != null)
        {
            return probe.Position;
        }

        return startLocation;
    }

    public void RegisterCampingPoint(BriraroAiCampingPoint p)
    {
        campingPoints.Add(p);
    }

    public void UnregisterCampingPoint(BriraroAiCampingPoint p)
    {
        campingPoints.Remove(p);
    }

    /// <summary>
    /// Returns the unchecked camping point with the shortest complete navmesh path as measured by
    /// BriraroAiController.GetPathLenght; distance stays -1 and the result null when none
    /// qualifies.
    /// </summary>
    public BriraroAiCampingPoint GetClosestCampingPoint(Vector3 startLocation, out float distance)
    {
        BriraroAiCampingPoint closest = null;
        distance = -1f;

        var path = new NavMeshPath();

        for (int i = 0; i < campingPoints.Count; i++)
        {
            BriraroAiCampingPoint p = campingPoints[i];
            if (!p.Checked && NavMesh.CalculatePath(startLocation, p.transform.position, NavMesh.AllAreas, path) && path.status == NavMeshPathStatus.PathComplete)
            {
                float currentDistance = BriraroAiController.GetPathLenght(path);
                if (distance == -1f || currentDistance < distance)
                {
                    closest = p;
                    distance = currentDistance;
                }
            }
        }

        return closest;
    }

    /// <summary>
    /// Splits the per-frame path budget across registered agents with integer division: 40 with 3
    /// agents gives 13 each, and with no agents the whole 40.
    /// </summary>
    public int GetPathCalculationsLimit()
    {
        return this.MaximumPathCalculationsPerFrame / Mathf.Max(1, _ais.Count);
    }

	/// <summary>
	/// Extra path origins for IsPositionReachable, gathered in Start.
	/// </summary>
	private List<GameObject> spawnPoints = new List<GameObject>();
}
