/*
 * Spawns enemy clones at child points of a "Points" transform, using the BriraroAiFactory
 * templates found under the spawner. A countdown timer set to SpawnDelay paces the attempts. Each
 * attempt also needs the manager's live enemy count to be below MaxEnemiesOnScene, and it needs
 * EnemiesLeft above zero or Endless set. GetRandomSpawnPoint can filter out points within
 * safeDistance of the player or of the closest enemy or ghost. Spawn chooses a template, and in
 * endless levels it avoids camper archetypes when no camping point is found. The spawner registers
 * itself with BriraroAiManager.CURRENT on Awake and again on every OnEnable.
 */
using UnityEngine;
using System.Collections.Generic;

public class PejAiSpawner : MonoBehaviour 
{
	public BriraroAiFactory[] templates;
	public float SpawnDelay = 1f;
	public int EnemiesLeft = 5;

	public bool DontSpawnNearEnemies = true;
	public float safeDistance = 4f;
	public int MaxEnemiesOnScene = 1;

	Transform _points;
	float _currentTime;

	public bool Endless = false;

	public bool DontSpawnNearPlayer = false;

	void Awake()
	{
		// The random starting countdown, between 0 and SpawnDelay, staggers spawners that wake on
		// the same frame.
		this._currentTime = UnityEngine.Random.Range(0f, this.SpawnDelay);
		this._points = base.transform.Find("Points");
		// A spawner with no points gets no finite spawn budget.
		if (this._points.childCount == 0)
		{
			this.EnemiesLeft = 0;
		}
		// The spawner's own renderer marks it in the editor and is hidden during play.
		Renderer component = base.GetComponent<Renderer>();
		if (component != null)
		{
			component.enabled = false;
		}

		// Templates are collected including inactive ones, so disabled factory objects under the
		// spawner still count.
		this.templates = base.gameObject.GetComponentsInChildren<BriraroAiFactory>(true);
		for (int j = 0; j < this.templates.Length; j++)
		{
			this.templates[j].Initer.GetComponent<BriraroAiIniter>().spawnWithEffect = true;
		}
		// Unregistering before registering is repeated in OnEnable, so each enable re-registers
		// the spawner with the manager.
		BriraroAiManager.CURRENT.UnregisterSpawner(this);
		BriraroAiManager.CURRENT.RegisterSpawner(this);
	}

	void OnEnable()
	{
		BriraroAiManager.CURRENT.UnregisterSpawner(this);
		BriraroAiManager.CURRENT.RegisterSpawner(this);
	}
		
	void Update()
	{
		_currentTime -= Time.deltaTime;

		// With no enemies alive, the timer is forced negative so a spawn is tried this same frame
		// instead of waiting out the delay.
		if (BriraroAiManager.CURRENT.GetCurrentEnemyCount() == 0)
		{
			this._currentTime = -1999f;
		}

		if (this._currentTime < 0f)
		{
			if (BriraroAiManager.CURRENT.GetCurrentEnemyCount() < this.MaxEnemiesOnScene)
			{
				if (this.EnemiesLeft > 0 || this.Endless)
				{
					if (this.Spawn())
					{
						this.EnemiesLeft--;
					}
				}
			}


			// The delay restarts after every attempt, whether or not anything was spawned.
			this._currentTime = this.SpawnDelay;
		}
	}

	/// <summary>
	/// Returns a random child of Points, or null when every point is rejected. For example, with
	/// safeDistance 4, a point 3 units from the player is dropped when DontSpawnNearPlayer is set.
	/// </summary>
	Transform GetRandomSpawnPoint()
	{
		if (_points != null)
		{
			Transform playerTrans = GameObject.FindWithTag("Player").transform;
			List<Transform> valid = new List<Transform>();
			if ((DontSpawnNearPlayer) || (DontSpawnNearEnemies))
			{
				for (int j = 0; j < _points.childCount; j++)
				{
					bool validPlayer = true;
					bool validEnemy = true;
					if ((DontSpawnNearPlayer) && (Vector3.Distance(_points.GetChild(j).transform.position, playerTrans.position) < safeDistance))
						validPlayer = false;

					if (DontSpawnNearEnemies)
					{
						BriraroAiController enemy = BriraroAiManager.CURRENT.GetClosestEnemy(_points.GetChild(j).position);
						if ((enemy != null) && (Vector3.Distance(enemy.transform.position, _points.GetChild(j).position) < safeDistance))
							validEnemy = false;

						BriraroAiGhost ghost = BriraroAiManager.CURRENT.GetClosestGhost(_points.GetChild(j).position);
						if ((ghost != null) && (Vector3.Distance(ghost.transform.position, _points.GetChild(j).position) < safeDistance))
							validEnemy = false;
					}
					// Both flags start true, so this amounts to requiring validPlayer and
					// validEnemy.
					if ((((DontSpawnNearPlayer) && (validPlayer)) || (!DontSpawnNearPlayer)) && (((DontSpawnNearEnemies) && (validEnemy)) || (!DontSpawnNearEnemies)))
					{
						valid.Add(_points.GetChild(j));
					}
				}
				if (valid.Count == 0)
					return null;
				else
					return valid[UnityEngine.Random.Range(0, valid.Count)];
			}
			else
			{
				return _points.GetChild(UnityEngine.Random.Range(0, _points.childCount));
			}
		}
		return null;
	}

	/// <summary>
	/// Returns true only when a clone was created, and Update decrements EnemiesLeft only then.
	/// </summary>
	bool Spawn()
	{
		if ((templates == null) || (templates.Length == 0))
			return false;
		
		Transform point = GetRandomSpawnPoint();
		if (point == null)
			return false;
		
		GameObject go = null;
		
		// In endless levels with no camping point near the chosen spot, camper archetypes are
		// excluded. If every template is a camper, the fallback below picks from all templates.
		if (LevelSetup.IsEndless)
		{
			float minDist = 0f;
			BriraroAiCampingPoint closestCampingPoint = AIEnvironment.Instance.GetClosestCampingPoint(point.position, out minDist);
			
			if (closestCampingPoint == null)
			{
				List<BriraroAiFactory> notCampers = new List<BriraroAiFactory>();
				
				for (int j = 0; j < templates.Length; j++)
				{
					BriraroAiFactory factory = templates[j];
					
					AIArchetypeSelector selector = factory.Initer.GetComponent<BriraroAiIniter>().AIArchetype;
					
					
					if ((selector != AIArchetypeSelector.KamperOffensive) && (selector != AIArchetypeSelector.Kamper) && (selector != AIArchetypeSelector.KamperBrawler))
						notCampers.Add(factory);
				}
				
				if (notCampers.Count != 0)
					go = (GameObject) Instantiate(notCampers[UnityEngine.Random.Range(0, notCampers.Count)].gameObject, point.position, point.rotation);
			}
		}
		
		if (go == null)
			go = (GameObject) Instantiate(templates[UnityEngine.Random.Range(0, templates.Length)].gameObject, point.position, point.rotation);
		
		// Clones of inactive templates start inactive, so they must be switched on.
		go.SetActive(true);
		
		return true;
	}

	public void MakeAllTemplatesHarder()
	{
		this.safeDistance = 4f;
	}
}
