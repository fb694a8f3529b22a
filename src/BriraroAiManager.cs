/*
 * Scene-wide registry and spawn scheduler for AI. Awake sets the static CURRENT and creates the
 * lists that controllers, distractions, spawners and ghosts add and remove themselves from.
 * Because they register through CURRENT, Awake must run before any of their Start calls. Update
 * takes one queued factory per delayBetweenSpawns of unscaled time and advances the player-camping
 * test. Query methods look up nearest enemies, nearby distractions and counts that include queued
 * spawns. Unregistering a controller also updates kill counters and, in endless mode, save data.
 * Console command methods kill, explode, stun or clear enemies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using UnityEngine;

[SHConsoleCommand(Object = "CURRENT")]
public class BriraroAiManager : MonoBehaviour
{
    public static BriraroAiManager CURRENT;
    public GameObject GlassesPrefab;

    public List<BriraroAiController> controllers;
    public List<BriraroAiDistraction> distractions;
    public List<GameObject> deadBodies;
    public List<PejAiSpawner> spawners;
    public List<BriraroAiGhost> ghosts;
    /// <summary>
    /// Starts at 0 and is decremented before the check, so the first queued factory spawns on the
    /// first Update after it is queued.
    /// </summary>
    private float spawnDelay;
    public List<BriraroAiFactory> spawnQueue;

    public List<ArmorPreset> ArmorPresets = new List<ArmorPreset>();

    private Transform player;
    public Material EnemyMaterial;
    public Material WeaponMaterial;
    public float delayBetweenSpawns = 0.25f;

    public string TextOnEnemyKill = "";

    void Awake()
    {
        CURRENT = this;
        controllers = new List<BriraroAiController>();
        distractions = new List<BriraroAiDistraction>();
        spawners = new List<PejAiSpawner>();
        ghosts = new List<BriraroAiGhost>();
        deadBodies = new List<GameObject>();
        // An object tagged Player must exist at Awake; otherwise this line throws.
        player = GameObject.FindWithTag("Player").transform;
        spawnQueue = new List<BriraroAiFactory>();
    }
    
    void Update()
    {
        // Unscaled time keeps spawning while the time scale is slowed or zero. For example, with
        // 0.25 and three queued factories, they spawn on the first frame, then just over 0.25 s
        // later, then just over 0.5 s later.
        spawnDelay -= Time.unscaledDeltaTime;
        if (spawnDelay < 0f && spawnQueue.Count > 0)
        {
            spawnQueue[0].SpawnForReal();
            spawnQueue.RemoveAt(0);
            spawnDelay = delayBetweenSpawns;
        }

        // Called every frame only to advance its timers; the result is ignored here.
        IsPlayerCamping();
    }

    /// <summary>
    /// Looks only at the queue, not at live enemies.
    /// </summary>
    public bool AreAllSpawned() {
        return spawnQueue.Count == 0;
    }

    public void CleanupAllEnemies()
    {
        for (int i = 0; i < controllers.Count; i++)
        {
            // This destroys only the controller components. Their GameObjects are removed by the
            // FindObjectsOfType loop below.
            Destroy(controllers[i]);
        }
        for (int i = 0; i < deadBodies.Count; i++)
        {
            Destroy(deadBodies[i]);
        }
        for (int i = 0; i < spawners.Count; i++)
        {
            spawners[i].enabled = false;
        }
        // The lists are replaced rather than cleared, so any other holder of the old lists keeps
        // the old entries.
        deadBodies = new List<GameObject>();
        controllers = new List<BriraroAiController>();
        foreach (var poi in FindObjectsOfType<BriraroAiController>()) {
            Destroy(poi.gameObject);
        }
        foreach (var rlc in FindObjectsOfType<PejAiAnimator>()) {
            Destroy(rlc.gameObject);
        }
        // The for loop is the whole body of this if, so children are destroyed only when
        // Folders.AI exists.
        if (Folders.AI != null)
            for (int i = 0; i < Folders.AI.childCount; i++)
            {
                Destroy(Folders.AI.GetChild(i).gameObject);
            }
        AIEnvironment.Instance.CleanupAI();
    }

    public void AddFactoryToSpawnQueue(BriraroAiFactory enemyFactory)
    {
        spawnQueue.Add(enemyFactory);
    }

    void UpdateEnemiesLODs()
    {
        // All controllers are first set to low detail, then up to 12 nearest the player are raised
        // to high. FindClosestEnemies runs again on each pass of the loop.
        for (int i = 0; i < controllers.Count; i++)
        {
            controllers[i]._animator.GetComponent<PejAiAnimator>().CurrentLOD = PejAiAnimator.LODLevel.Low;
        }
        for (int i = 0; i < FindClosestEnemies(player.position, 12).Count; i++)
        {
            FindClosestEnemies(player.position, 12)[i]._animator.GetComponent<PejAiAnimator>().CurrentLOD = PejAiAnimator.LODLevel.High;
        }
    }


    public List<BriraroAiController> FindClosestEnemies(Vector3 position, int enemyCount)
    {
        // This is the same list, not a copy, so Sort reorders controllers itself by distance.
        // GetRange then copies the first min(enemyCount, Count) entries; for example, 5
        // controllers with enemyCount 12 returns all 5.
        List<BriraroAiController> closestControlls = controllers;

        closestControlls.Sort((p1, p2) => Vector3.Distance(position, p1.transform.position).CompareTo(Vector3.Distance(position, p2.transform.position)));

        return closestControlls.GetRange(0, Mathf.Min(enemyCount, closestControlls.Count));
    }


    public BriraroAiController GetClosestEnemy(Vector3 position)
    {
        // Starting at 1999 means anything at or beyond that distance is never returned. With none
        // closer, or an empty list, the result is null. GetClosestGhost below works the same way.
        float minDist = 1999f;
        BriraroAiController enemy = null;
        for (int i = 0; i < controllers.Count; i++)
        {
            var dist = Vector3.Distance(position, controllers[i].transform.position);
            if (dist < minDist)
            {
                minDist = dist;
                enemy = controllers[i];
            }
        }

        return enemy;
    }

    public BriraroAiGhost GetClosestGhost(Vector3 position)
    {
        float minDist = 1999f;
        BriraroAiGhost enemy = null;
        for (int i = 0; i < ghosts.Count; i++)
        {
            var dist = Vector3.Distance(position, ghosts[i].transform.position);
            if (dist < minDist)
            {
                minDist = dist;
                enemy = ghosts[i];
            }
        }

        return enemy;
    }

    public void RegisterDistraction(BriraroAiDistraction d)
    {
        distractions.Add(d);
    }

    public void UnregisterDistraction(BriraroAiDistraction d)
    {
        distractions.Remove(d);
    }

    public void RegisterSpawner(PejAiSpawner d)
    {
        spawners.Add(d);
    }

    public void UnregisterSpawner(PejAiSpawner d)
    {
        spawners.Remove(d);
    }

    public void RegisterGhost(BriraroAiGhost g)
    {
        ghosts.Add(g);
    }

    public void UnregisterGhost(BriraroAiGhost g)
    {
        ghosts.Remove(g);
    }


    public void ClearSpawnersList()
    {
        // Loops over a copy so removing from spawners does not skip entries. Only spawners
        // inactive in the hierarchy are dropped.
        var spawnersToRemove = new List<PejAiSpawner>(this.spawners);
        for (int i = 0; i < spawnersToRemove.Count; i++)
        {
            var spawner = spawnersToRemove[i];
            if (!spawner.gameObject.activeInHierarchy)
            {
                this.spawners.Remove(spawner);
            }
        }
    }

    public List<BriraroAiDistraction> GetDistractionsInRadius(Vector3 position, float radius)
    {
        List<BriraroAiDistraction> ret = new List<BriraroAiDistraction>();
        for (int i = 0; i < distractions.Count; i++)
        {
            // Null entries are skipped but left in the list, and the radius test is strict.
            if (distractions[i] != null)
            {
                if (Vector3.Distance(position, distractions[i].transform.position) < radius)
                {
                    ret.Add(distractions[i]);
                }
            }
        }

        return ret;
    }

    public bool IsNearEnemy(Vector3 position, float distance)
    {
        for (int i = 0; i < controllers.Count; i++)
        {
            // Distance is measured from one unit above each controller's pivot.
            if (Vector3.Distance(controllers[i].transform.position + Vector3.up, position) < distance)
            {
                return true;
            }
        }

        return false;
    }

    void CleanUpDistractions()
    {
        distractions.RemoveAll(d => d.transform == null);
    }


    public void RegisterController(BriraroAiController c)
    {
        controllers.Add(c);
        // Every controller is mirrored into AIEnvironment, so unregistering must remove it there
        // too.
        AIEnvironment.Instance.RegisterAI(c);
    }

    public void UnregisterController(BriraroAiController c)
    {
        controllers.Remove(c);
        AIEnvironment.Instance.RemoveAI(c);
        // Every unregister counts as a kill, whatever the cause.
        LevelSetup.CurrentGameKills++;

        if (TextOnEnemyKill != "")
            TextManager.DisplayQuick(TextOnEnemyKill, 0.4f);

        if (LevelSetup.IsEndless)
        {
            if (AchievementManager.Instance != null)
            {
                AchievementManager.Instance.WeaponAchievement.endlessKills++;
            }
        }

        if (LevelSetup.IsEndless)
        {
            // Each counter is read with a default of 0, cast to int and increased by one. The
            // per-level key is the scene file name followed by "endlessKillCount".
            SaveManager.Instance.SaveData["totalKills"] = (int)SaveManager.Instance.GetValue("totalKills", 0) + 1;
            SaveManager.Instance.SaveData[LevelSetup.CurrentLevelInfo.SceneFileName + "endlessKillCount"] = (int)SaveManager.Instance.GetValue(LevelSetup.CurrentLevelInfo.SceneFileName + "endlessKillCount", 0) + 1;
        }

    }

    public void AlertInRadius(Vector3 point, float radius, float lookAtDistractionDelay = 0f, float lookAtDistractionRadius = 0f)
    {
        for (int i = 0; i < controllers.Count; i++)
        {
            BriraroAiController controller = controllers[i];
            // Distance is taken from 1.6 units above the pivot. A look-at is pushed only when the
            // delay is above 0 and the controller is also inside lookAtDistractionRadius; with the
            // default radius of 0, no look-at ever happens.
            var distToDistraction = Vector3.Distance(controller.transform.position + new Vector3(0f, 1.6f, 0f), point);

            if (distToDistraction < radius)
            {
                controller.IsAware = true;

                if (lookAtDistractionDelay > 0f && distToDistraction < lookAtDistractionRadius)
                {
                    controller._animator.LookAtIK.PushLookAtTarget(point, lookAtDistractionDelay);
                }
            }
        }
    }

    public int GetCurrentEnemyCount()
    {
        int aliveEnemyCount = 0;

        for (int i = 0; i < controllers.Count; i++)
        {
            BriraroAiController controller = controllers[i];
            if (controller.IsCivilian() == false && controller.DeathInevitable == false)
                aliveEnemyCount++;
        }

        // Counts non-civilians whose death is not yet inevitable, plus every queued factory,
        // whatever it will spawn.
        return aliveEnemyCount + spawnQueue.Count;
    }

    public int GetCurrentCivilianCount()
    {
        // The whole queue is added here too, so a queued factory counts toward both the civilian
        // and the enemy totals.
        return controllers.FindAll(controller => controller.IsCivilian()).Count + spawnQueue.Count;
    }

    public int GetEnemyCountWithSpawners()
    {
        int aliveEnemyCount = 0;
        for (int i = 0; i < controllers.Count; i++)
        {
            BriraroAiController controller = controllers[i];
            if (controller.IsCivilian() == false && controller.DeathInevitable == false)
                aliveEnemyCount++;
        }

        var alive = aliveEnemyCount;
        // Active spawners add their EnemiesLeft. Any Endless spawner, even an inactive one, makes
        // the method return int.MaxValue at once.
        for (int i = 0; i < spawners.Count; i++)
        {
            if (spawners[i].gameObject.activeInHierarchy)
                alive += spawners[i].EnemiesLeft;
            if (spawners[i].Endless)
                return int.MaxValue;
        }

        return alive + spawnQueue.Count;
    }

    Vector3 playerAveragePosition, playerAveragePositionLastSample;
    float campingTestTime = 5f;
    float playerPosionSampleTime;
    bool lastTestResult;
    /// <summary>
    /// Every 0.16 s the average moves 3% toward the player: avg = 0.97·avg + 0.03·position. Every
    /// 0.6 s, a change in the average under 0.8 units since the previous test counts as camping.
    /// The first test comes after about 5 s, and the average starts at the origin. Timers tick once
    /// per call, so extra calls in the same frame make it run faster.
    /// </summary>
    public bool IsPlayerCamping()
    {
        if (playerPosionSampleTime < 0f)
        {
            playerPosionSampleTime = 0.16f;
            playerAveragePosition *= 0.97f;
            playerAveragePosition += player.position * 0.03f;
        }
        if (campingTestTime < 0f)
        {
            if (Vector3.Magnitude(playerAveragePosition - playerAveragePositionLastSample) < 0.8f) lastTestResult = true;
            else lastTestResult = false;
            playerAveragePositionLastSample = playerAveragePosition;
            campingTestTime = 0.6f;
        }
        campingTestTime -= Time.deltaTime;
        playerPosionSampleTime -= Time.deltaTime;

        return lastTestResult;
    }

    public ArmorPreset GetArmorPreset(string name)
    {
        ArmorPreset result = null;

        if(!string.IsNullOrEmpty(name))
        {
            for (var index = 0; index < ArmorPresets.Count; index++)
            {
                var preset = ArmorPresets[index];
                // Exact, case-sensitive match, and the first match wins. A null or empty name, or
                // a name with no match, returns null.
                if (preset.Name.Equals(name))
                {
                    result = preset;
                    break;
                }
            }
        }

        return result;
    }

    public BriraroAiController GetEnemy(string name)
    {
        BriraroAiController result = null;

        for (var index = 0; index < controllers.Count; index++)
        {
            BriraroAiController briraroAiController = controllers[index];
            // Matches on GameObject name and returns the first hit in list order, which
            // FindClosestEnemies may have changed. Enemies that share a name, such as the initer's
            // default "Enemy", cannot be told apart.
            if (briraroAiController.gameObject.name == name)
            {
                result = briraroAiController;
                break;
            }
        }

        return result;
    }

    #region Commands

    [SHConsoleCommand(Alias = "kill")]
    public void KillEnemy(BriraroAiController briraroAiController)
    {
        briraroAiController.enemyBody.Kill();
    }

    [SHConsoleCommand(Alias = "explode")]
    public void ExplodeEnemy(BriraroAiController briraroAiController)
    {
        briraroAiController.enemyBody.bodyMeshCutter.GetBodyPart(BodyMeshCutter.BodyPart.Head).RemoveBodyPart(BodyPartMeshCutter.CutMode.Shatter, true, true);
        briraroAiController.enemyBody.Kill();
    }

    [SHConsoleCommand(Alias = "killEmAll")]
    public void KillAllEnemies()
    {
        // Iterates a copy, so changes to controllers during the kills do not disturb the loop.
        List<BriraroAiController> enemies = new List<BriraroAiController>(this.controllers);
        for (int i = 0; i < enemies.Count; i++)
        {
            BriraroAiController briraroAiController = enemies[i];
            BodyPartMeshCutter head = briraroAiController.enemyBody.bodyMeshCutter.GetBodyPart(BodyMeshCutter.BodyPart.Head);
            // An enemy spawned earlier this frame has not started (no parts, no weapon yet): the cleanup below removes it.
            if (head == null) continue;
            head.RemoveBodyPart(BodyPartMeshCutter.CutMode.Shatter, true, true);
            briraroAiController.enemyBody.Kill();
        }

        // The FindObjectsOfType pass after cleanup catches controllers no longer in the list.
        CleanupAllEnemies();

        //Destroy leftover enemies. If enemy kills himself off/explode, he's not in this.controllers
        foreach (BriraroAiController poi in FindObjectsOfType<BriraroAiController>())
        {
            Destroy(poi.gameObject);
        }
    }

    [SHConsoleCommand(Alias = "stun")]
    public void StunEnemy(BriraroAiController briraroAiController, int direction)
    {
        Vector3 pushDirection = Vector3.zero;
        // Directions are clock positions: 12 is forward, 6 back, 3 right and 9 left. Any other
        // value stuns with a zero push vector.
        switch (direction)
        { 
            case 12: 
                pushDirection = briraroAiController.transform.forward;
                break;
            case 6: 
                pushDirection = -briraroAiController.transform.forward;
                break;
            case 3:
                pushDirection = briraroAiController.transform.right;
                break;
            case 9:
                pushDirection = -briraroAiController.transform.right;
                break;
        }
        briraroAiController.Stun(pushDirection);
    }
    #endregion
}
