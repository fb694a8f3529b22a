/*
 * Treats its child transforms as navpoints, shared with all enemies through the static THIS
 * instance set in Start. Start also records each navpoint with a player-visibility flag and strips
 * its renderer, mesh and collider, so the markers are invisible and cannot be hit by raycasts.
 * Each frame one random navpoint is re-tested by a raycast toward the player, so the flags are
 * refreshed gradually rather than all at once. The static pickers choose a random, nearby or
 * nearest navpoint, while GetNavpointWithVisiblePlayer picks among those currently flagged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NavpointInfo
{
    public Transform Navpoint;
    public bool IsPlayerVisible;
}

public class SimpleAINavpoints : MonoBehaviour
{

    /// <summary>
    /// Set in Start; the static methods read it, so they depend on this object having started.
    /// </summary>
    public static SimpleAINavpoints THIS;

    GameObject player;

    private List<NavpointInfo> navPoints;

    void Start()
    {
        player = GameObject.FindWithTag("Player");

        THIS = this;


        navPoints = new List<NavpointInfo>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform trans = transform.GetChild(i);
            navPoints.Add(new NavpointInfo()
            {
                IsPlayerVisible = false,
                Navpoint = trans
            });



            Destroy(trans.gameObject.GetComponent<Renderer>());
            Destroy(trans.gameObject.GetComponent<MeshFilter>());
            Destroy(trans.gameObject.GetComponent<Collider>());
        }
 

    }

    public static Transform GetRandomNavPoint()
    {
        return THIS.transform.GetChild(UnityEngine.Random.Range(0, THIS.transform.childCount)).transform;
    }

    /// <summary>
    /// Only navpoints strictly within distance are candidates; if none is, any navpoint is
    /// returned.
    /// </summary>
    public static Transform GetRandomNavPointInDistance(Vector3 origin, float distance)
    {
        List< Transform> validNavpointTransforms = new List<Transform>();
        for (int i = 0; i < THIS.transform.childCount; i++)
        {
            Transform trans = THIS.transform.GetChild(i).transform;

            if ((trans.position - origin).magnitude < distance)
            {
                validNavpointTransforms.Add(trans);
            }
        }

        if (validNavpointTransforms.Count == 0)
        {
            return GetRandomNavPoint();
        }

        return validNavpointTransforms[UnityEngine.Random.Range(0, validNavpointTransforms.Count)];
    }

    public static Vector3 GetNearestNavPoint(Vector3 p)
    {
        // Returns this object's own position when no navpoint is closer than 1999 units.
        float smallestMag = 1999;
        float dist;
        Transform nearest = THIS.transform;

        for (int i = 0; i < THIS.transform.childCount; i++)
        {
            Transform child = THIS.transform.GetChild(i);
            dist = (child.position - p).magnitude;

            if (dist < smallestMag)
            {
                smallestMag = dist;
                nearest = child;
            }
        }
        return nearest.position;
    }

    void Update()
    {
        CheckPlayerVisibility();
    }

    void CheckPlayerVisibility()
    {
        NavpointInfo randomNavpointInfo = navPoints[UnityEngine.Random.Range(0, navPoints.Count)];

        float castY = 1.4f;
        // The height offset is taken off the direction, so the raised ray still points
        // at the player's position.
        Ray ray = new Ray(randomNavpointInfo.Navpoint.position + new Vector3(0.0f, castY, 0.0f), (player.transform.position - randomNavpointInfo.Navpoint.position) - new Vector3(0.0f, castY, 0.0f));
        RaycastHit hit;
        // A miss within 100 units, or a first hit on anything not tagged Player, clears the flag.
        bool hasHit = Physics.Raycast(ray, out hit, 100f);
        if (!hasHit)
        {
            randomNavpointInfo.IsPlayerVisible = false;
            return;
        }
        else
        {
            if (hit.collider.gameObject.tag == "Player")
            {
                randomNavpointInfo.IsPlayerVisible = true;
                return;
            }
            else
            {
                randomNavpointInfo.IsPlayerVisible = false;
                return;
            }
        }
    }
    public Vector3 GetNavpointWithVisiblePlayer()
    {
        // Picks at random among navpoints whose last check saw the player.
        List<NavpointInfo> visibleNavpoints = navPoints.Where(x => x.IsPlayerVisible).ToList();
        return visibleNavpoints[UnityEngine.Random.Range(0, visibleNavpoints.Count)].Navpoint.position;
    }
}
