/*
 * Spreads AIEnvironment's location picking over several frames for one agent. Each call path-tests
 * at most GetPathCalculationsLimit probes starting at _searchBeginIndex and adds the eligible ones
 * to _eligiblePoints; only the call whose batch reaches the end of the probe list makes a choice.
 * Callers keep calling the same method each frame until it returns true, after which it returns
 * the cached location until Reset, a forced change or a call in the other mode restarts the
 * search. Until a choice is made, location is the start location captured on the first call after
 * a reset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class LocationPicker
{
    private enum PickingMode
    {
        None,
        PickGoodLocation,
        PickNearestGoodLocation
    }
    private AIEnvironment _environment;
    /// <summary>
    /// Index of the next probe to path-test; once it reaches the probe count no more path work is
    /// done until Reset.
    /// </summary>
    private int _searchBeginIndex;
    /// <summary>
    /// In PickGoodLocation, path tests and sorting use this captured point, so later frames measure
    /// from the same place even if the caller has moved.
    /// </summary>
    private Vector3 _startLocationCache = Vector3.zero;

    private List<EnvironmentProbe> _eligiblePoints = new List<EnvironmentProbe>();

    private bool _overrideStartLocationCache = true;
    private bool _locationPicked;
    private Vector3 _location = Vector3.zero;
    private PickingMode _mode = PickingMode.None;

    public void Init()
    {
        this._environment = AIEnvironment.Instance;
        this.Reset();
    }

    /// <summary>
    /// Returns true once a probe is chosen and written to probe; selection mirrors
    /// AIEnvironment.PickGoodLocation but also skips probes marked IsTaken. A limit of 10 with 200
    /// probes needs 20 calls before any choice.
    /// </summary>
    public bool PickGoodLocation(Vector3 startLocation, ref EnvironmentProbe probe, out Vector3 location, bool forceChange = false)
    {
        bool success = false;
        // Entering from the other mode counts as a forced change, which discards that mode's
        // progress and zeroes the passed probe's score.
        if (_mode != PickingMode.PickGoodLocation)
        {
            forceChange = true;
        }

        if (forceChange)
        {
            if (probe != null)
            {
                probe.TacticalUtility = 0;
            }

            this.Reset();

            this._mode = PickingMode.PickGoodLocation;
        }

        if (this._overrideStartLocationCache)
        {
            this._location = this._startLocationCache = startLocation;
            this._overrideStartLocationCache = false;
        }

        if (!this._locationPicked)
        {
            float minimalDefaultUtility = 0.9f;

            int pathCalculationsLimit = AIEnvironment.Instance.GetPathCalculationsLimit();

            List<EnvironmentProbe> environmentprobes = AIEnvironment.GetEnvironmentProbes();
            int beginIndex = this._searchBeginIndex;
            int endIndex = Math.Min(this._searchBeginIndex + pathCalculationsLimit, environmentprobes.Count);
            var path = new NavMeshPath();
            for (; beginIndex < endIndex; beginIndex++)
            {
                EnvironmentProbe tacticalProbe = environmentprobes[beginIndex];
                if (tacticalProbe.TacticalUtility > 0f && !tacticalProbe.IsTaken &&
                    NavMesh.CalculatePath(this._startLocationCache, tacticalProbe.Position, NavMesh.AllAreas, path))
                {
                    this._eligiblePoints.Add(tacticalProbe);
                }
            }

            this._searchBeginIndex = beginIndex;

            // Once the scan is complete, calls that still find no probe repeat the selection over
            // the gathered list without new path calculations, because beginIndex already equals
            // the count.
            if (endIndex == environmentprobes.Count)
            {
                this._eligiblePoints.Sort((environmentProbe, probe1) =>
                    Vector3.Distance(environmentProbe.Position, this._startLocationCache).CompareTo(Vector3.Distance(probe1.Position, this._startLocationCache)));

                // Each candidate is rescored before acceptance, since gathered scores may be
                // several frames old.
                for (int i = 0; i < 10; i++)
                {
                    EnvironmentProbe foundGoodProbe = null;
                    for (int j = 0; j < this._eligiblePoints.Count; j++)
                    {
                        EnvironmentProbe tacticalProbe = this._eligiblePoints[j];
                        if (tacticalProbe.TacticalUtility >= minimalDefaultUtility && !tacticalProbe.IsTaken)
                        {
                            foundGoodProbe = tacticalProbe;
                            break;
                        }
                    }

                    if (foundGoodProbe != null)
                    {
                        this._environment.UpdateProbe(foundGoodProbe);
                        if (foundGoodProbe.TacticalUtility >= minimalDefaultUtility && !foundGoodProbe.IsTaken)
                        {
                            probe = foundGoodProbe;
                            this._location = foundGoodProbe.Position;
                            this._locationPicked = true;
                            success = true;
                            break;
                        }
                    }

                    minimalDefaultUtility *= 0.8f;
                }
            }
        }
        else
        {
            success = true;
        }

        location = this._location;

        return success;
    }

    /// <summary>
    /// Same batching as PickGoodLocation with the filter and choice of
    /// AIEnvironment.PickNearestGoodLocation plus the IsTaken check; here path tests use the
    /// startLocation passed to each call.
    /// </summary>
    public bool PickNearestGoodLocation(Vector3 startLocation, ref EnvironmentProbe probe, float minimumDistance, Vector3 targetPosition, out Vector3 location, bool forceChange = false)
    {
        bool success = false;
        if (this._mode != PickingMode.PickNearestGoodLocation)
        {
            forceChange = true;
        }

        if (forceChange)
        {
            if (probe != null)
            {
                probe.TacticalUtility = 0;
            }

            this.Reset();

            this._mode = PickingMode.PickNearestGoodLocation;
        }

        if (this._overrideStartLocationCache)
        {
            this._location = this._startLocationCache = startLocation;
            this._overrideStartLocationCache = false;
        }

        if (!this._locationPicked)
        {

            var path = new NavMeshPath();

            int pathCalculationsLimit = AIEnvironment.Instance.GetPathCalculationsLimit();

            List<EnvironmentProbe> environmentprobes = AIEnvironment.GetEnvironmentProbes();
            int beginIndex = this._searchBeginIndex;
            int endIndex = Math.Min(this._searchBeginIndex + pathCalculationsLimit, environmentprobes.Count);
            for (; beginIndex < endIndex; beginIndex++)
            {
                EnvironmentProbe tacticalProbe = environmentprobes[beginIndex];
                if (tacticalProbe.TacticalUtility > 0f && !tacticalProbe.IsTaken &&
                    Vector3.Distance(targetPosition, tacticalProbe.Position) > minimumDistance && NavMesh.CalculatePath(startLocation, tacticalProbe.Position,
                        NavMesh.AllAreas, path))
                {
                    this._eligiblePoints.Add(tacticalProbe);
                }
            }

            this._searchBeginIndex = beginIndex;

            if (endIndex == environmentprobes.Count)
            {
                // An empty result resets the picker, mode included, so the next call counts as a
                // forced change and rescans from the first probe.
                if (this._eligiblePoints.Count <= 0)
                {
                    this.Reset();
                }
                else
                {
                    // Starts from the first gathered candidate, which may itself be taken; any
                    // nearer untaken one replaces it.
                    probe = this._eligiblePoints[0];

                    // The final choice rescans the candidate list for the nearest one that is not taken.
                    for (int i = 0; i < this._eligiblePoints.Count; i++)
                    {
                        EnvironmentProbe p = this._eligiblePoints[i];
                        if (Vector3.Distance(p.Position, startLocation) < Vector3.Distance(probe.Position, startLocation) && !p.IsTaken)
                        {
                            probe = p;
                        }
                    }

                    this._location = probe.Position;
                    this._locationPicked = true;
                    success = true;
                }
            }
        }

        location = this._location;

        return success;
    }

    /// <summary>
    /// Clears all progress; the next call recaptures its start location and scans from the first
    /// probe.
    /// </summary>
    public void Reset()
    {
        this._eligiblePoints.Clear();
        this._searchBeginIndex = 0;
        this._overrideStartLocationCache = true;
        this._mode = PickingMode.None;
        this._locationPicked = false;
    }
}
