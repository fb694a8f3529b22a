/*
 * Moves this object along an ordered chain of child waypoints toward the one that is nearest to
 * the player and can see the player. Start collects the children of HelicopterPointsFolder in
 * hierarchy order. Each frame GoToPoint moves toward the current point. Once within 4 units, it
 * shifts the index one step toward IdealPointIndex, so the object walks through neighboring points
 * instead of jumping. ReevaluateIdealPoint scores every point to choose IdealPointIndex.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Helicopter : MonoBehaviour
{
	public Transform HelicopterPointsFolder;

	private List<Transform> Points;

	private int CurrentPointIndex;

	private int IdealPointIndex;

	private Transform player;

	public LayerMask eyesightLayers;

	private float idealPointReevaluationDelay;

	private void Start()
	{
		Points = new List<Transform>();
		for (int i = 0; i < HelicopterPointsFolder.childCount; i++)
		{
			Points.Add(HelicopterPointsFolder.GetChild(i));
		}
		player = PlayerActions.CURRENT.transform;
	}

	private void Update()
	{
		GoToPoint();
		ReevaluateIdealPoint();
	}

	private void ReevaluateIdealPoint()
	{
		idealPointReevaluationDelay -= Time.deltaTime;
		// The delay is set to -1 on every call, so the branch below runs every frame and the
		// random delay it assigns is overwritten on the next call.
		idealPointReevaluationDelay = -1f;
		if (idealPointReevaluationDelay < 0f)
		{
			idealPointReevaluationDelay = UnityEngine.Random.Range(0.03f, 0.05f);
			List<float> scores = new List<float>();
			for (int i = 0; i < Points.Count; i++)
			{
				Transform point = Points[i];
				float visibilityScore = 0f;
				float distanceScore = 0f;
				if (IsPlayerVisibleFromPoint(point.position))
				{
					visibilityScore = 1f;
				}
				float maxDistance = 20f;
				// Closeness scales from 1 at the player down to 0 at 20 units or more. A visible
				// point 5 units away scores 0.75*0.5 + 1*0.5 = 0.875.
				distanceScore = (maxDistance - Mathf.Clamp((point.position - player.position).magnitude, 0f, maxDistance)) / maxDistance;
				scores.Add(distanceScore * 0.5f + visibilityScore * 0.5f);
			}
			float bestScore = -1999f;
			for (int j = 0; j < scores.Count; j++)
			{
				// Because the comparison is strict, a tie keeps the earlier index.
				if (scores[j] > bestScore)
				{
					bestScore = scores[j];
					IdealPointIndex = j;
				}
			}
		}
	}

	private bool IsPlayerVisibleFromPoint(Vector3 point)
	{
		RaycastHit hitInfo;
		// The point counts as seeing the player only if the first hit on eyesightLayers is the
		// player itself or a direct child of the player.
		if (Physics.Raycast(point, (player.position - point).normalized, out hitInfo, 1999f, eyesightLayers.value) && (hitInfo.collider.transform == player || hitInfo.collider.transform.parent == player))
		{
			return true;
		}
		return false;
	}

	public void GoToPoint()
	{
		Transform target = Points[CurrentPointIndex];
		float maxSpeed = 15f;
		// The whole offset is used as a per-second velocity, capped at 15. A point 6 units away is
		// approached at 6 units per second, so the object slows as it arrives.
		Vector3 velocity = target.position - base.transform.position;
		if (velocity.magnitude > maxSpeed)
		{
			velocity.Normalize();
			velocity *= maxSpeed;
		}
		base.transform.position += velocity * Time.deltaTime;
		if (ReachedCurrentPoint())
		{
			if (IdealPointIndex > CurrentPointIndex)
			{
				CurrentPointIndex++;
			}
			else if (IdealPointIndex < CurrentPointIndex)
			{
				CurrentPointIndex--;
			}
		}
	}

	private bool ReachedCurrentPoint()
	{
		return Vector3.Distance(base.transform.position, Points[CurrentPointIndex].position) < 4f;
	}
}
