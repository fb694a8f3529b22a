using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class EnemyTests : World
{
    // J21: the tree shape BriraroAiController builds (stun branch first, an "Archetype" leaf that SetAIArchetype
    // replaces by tag), here with the melee chase-then-attack sequence. A running child is resumed until the tree is
    // reset, as Stun does.
    [Fact]
    public void TreeChasesUntilInRangeThenAttacksAndStunTakesOverAfterReset()
    {
        float distance = 3f;
        bool stunned = false;
        var log = new List<string>();
        var root = new SHNodeCanvas.Node(new SHNodeCanvas.Selector(
            new SHNodeCanvas.Conditional(() => stunned, true, new SHNodeCanvas.ImplementedAction(() => { log.Add("stun"); return Status.Running; })),
            new SHNodeCanvas.Leaf(false, "Archetype")));
        root.GetNodeWithTag("Archetype").Replace(new SHNodeCanvas.Sequencer(
            new SHNodeCanvas.ImplementedAction(() => { log.Add("chase"); distance -= 1f; return distance > 1f ? Status.Running : Status.Success; }),
            new SHNodeCanvas.ImplementedAction(() => { log.Add("attack"); return Status.Running; })));
        for (int i = 0; i < 3; i++) root.Evaluate();
        stunned = true;
        root.Evaluate();
        root.Reset();
        root.Evaluate();
        Assert.Equal(new[] { "chase", "chase", "attack", "attack", "attack", "stun" }, log);
        Assert.Null(root.GetNodeWithTag("Archetype"));
    }

    // The enemy's look target follows a target behind the body only as far as in front of it, and reports it unseen.
    [Fact]
    public void LookTargetStaysInFrontOfTheBody()
    {
        var body = new GameObject("body").transform;
        var head = new GameObject("head").transform;
        head.position = new Vector3(0, 1.7f, 0);
        var player = new GameObject("player").transform;
        player.position = new Vector3(0, 1.7f, -3);
        var look = new GameObject("look").AddComponent<PejAiLookAtTarget>();
        look.Head = head; look.Body = body; look.Target = player; look.ImmidiateMode = true;
        Frames(1);
        Assert.False(look.IsTargetInSight());
        Assert.Equal(new Vector3(0, 1.7f, 3), look.transform.position);
    }

    static void StartLevel()
    {
        StartFightScene();
        TimeControl.forcedTimeScale = 1f; // time at full speed though the player stands still
    }

    static BriraroAiController Spawn(Vector3 at, float yaw, WeaponSelector weapon, AIArchetypeSelector archetype)
    {
        BriraroAiFactory factory = Scenes.BuildFactory(at, false, weapon);
        factory.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
        factory.Initer.GetComponent<BriraroAiIniter>().AIArchetype = archetype;
        factory.Spawn();
        Frames(3);
        return BriraroAiManager.CURRENT.GetEnemy("Enemy");
    }

    // J20/J21: a player's bullet that meets an enemy's body part kills it; the manager counts it off. The enemy, aiming
    // at the player when the bullet meets it, is gone before its next gun attack (it logged an exception).
    [Fact]
    public void BulletKillsTheEnemyAndTheCountDrops()
    {
        StartLevel();
        MainDebug.godmodeActive = true; // the enemy's shots don't kill the player first
        BriraroAiController enemy = Spawn(new Vector3(0f, -1.6f, 6f), 180f, WeaponSelector.Pistol, AIArchetypeSelector.Offensive);
        Assert.Equal(1, BriraroAiManager.CURRENT.GetCurrentEnemyCount());
        HandManager.THIS.SpawnWeapon(1);
        Frames(30);
        System.Action<LogType, string> sink = Debug.Sink;
        int exceptions = 0;
        Debug.Sink = (type, text) => exceptions += type == LogType.Exception ? 1 : 0;
        Click(KeyCode.Mouse0);
        Frames(20);
        Debug.Sink = sink;
        Assert.Equal(0, exceptions);
        Assert.True(enemy.IsDead);
        Assert.Equal(0, BriraroAiManager.CURRENT.GetCurrentEnemyCount());
        Assert.Equal(1, LevelSetup.CurrentGameKills);
    }

    // J21: a factory queued with the manager spawns its enemy through the initer; aware and unarmed, it runs at the player
    // along the floor.
    [Fact]
    public void SpawnedEnemyChasesThePlayer()
    {
        StartLevel();
        BriraroAiFactory factory = Scenes.BuildFactory(new Vector3(0f, -1.6f, 12f), false, WeaponSelector.Melee);
        factory.Initer.GetComponent<BriraroAiIniter>().StartAware = true;
        factory.Spawn();
        Assert.Equal(1, BriraroAiManager.CURRENT.GetCurrentEnemyCount());
        Frames(150);
        BriraroAiController enemy = BriraroAiManager.CURRENT.GetEnemy("Enemy");
        Assert.IsType<MeleePejAiWeapon>(enemy.weapon);
        Assert.True(enemy.transform.position.z < 6f);
        Assert.Equal(-1.6f, enemy.transform.position.y, 3); // on the floor, 1.6 below the player's eyes, where it walks to
    }

    // J21/J22: an armed enemy facing the player sees him, becomes aware and shoots at him; his bullet kills the player
    // and the same level starts again.
    [Fact]
    public void ArmedEnemySeesThePlayerAndShootsHimDead()
    {
        StartLevel();
        PlayerActions player = PlayerActions.CURRENT;
        BriraroAiController enemy = Spawn(new Vector3(0f, -1.6f, 12f), 180f, WeaponSelector.Pistol, AIArchetypeSelector.Offensive);
        Frames(60);
        Assert.True(enemy.IsAware);
        Assert.Contains(Object.FindObjectsOfType<Bullet>(), b => b.name == "EnemyBullet");
        Frames(150);
        Assert.Equal("FightTests", SceneManager.GetActiveScene().name);
        Assert.NotSame(player, PlayerActions.CURRENT);
    }

    // J21: an armed enemy standing side-on to the player turns to him (its turn clip rotates the body) and shoots.
    [Fact]
    public void StandingEnemyTurnsToThePlayerBesideItAndShoots()
    {
        StartLevel();
        BriraroAiController enemy = Spawn(new Vector3(0f, -1.6f, 4f), 90f, WeaponSelector.Pistol, AIArchetypeSelector.Offensive);
        enemy.IsAware = true;
        Frames(90);
        Assert.Contains(Object.FindObjectsOfType<Bullet>(), b => b.name == "EnemyBullet");
    }

    // J21: a stunned enemy drops its gun, slides on the floor for the stun's 2 s and comes back at the player with fists.
    [Fact]
    public void StunnedEnemyDropsItsGunAndComesBackWithFists()
    {
        StartLevel();
        BriraroAiController enemy = Spawn(new Vector3(0f, -1.6f, 10f), 180f, WeaponSelector.Pistol, AIArchetypeSelector.Offensive);
        enemy.Stun();
        Frames(120);
        Assert.False(enemy.IsDead);
        Assert.IsType<MeleePejAiWeapon>(enemy.weapon);
        Assert.True(enemy.transform.position.z < 9f);
    }

    // J20: the katana swung at an enemy bullet in its path slices it (the bullet goes back to the pool).
    [Fact]
    public void KatanaSlicesABulletInItsPath()
    {
        StartLevel();
        HandManager.THIS.SpawnWeapon(0);
        Frames(30);
        Assert.IsType<Katana>(HandManager.THIS.weapon);
        Transform cam = CameraManager.Instance.StandardCameraTransform;
        GameObject bullet = PoolerScript.Instance.GetObject((GameObject)Resources.Load("Prefabs/Weapons/TestBullet"));
        bullet.transform.position = cam.position + cam.forward * 1.5f;
        bullet.SetActive(true);
        Frames(1);
        Click(KeyCode.Mouse0);
        Assert.False(bullet.activeSelf);
    }

    // J21: an unarmed enemy runs up to the player and punches: the punch clip's damage window kills him.
    [Fact]
    public void UnarmedEnemyPunchesThePlayerDead()
    {
        StartLevel();
        PlayerActions player = PlayerActions.CURRENT;
        BriraroAiFactory factory = Scenes.BuildFactory(new Vector3(0f, -1.6f, 5f), false, WeaponSelector.Melee);
        factory.Initer.GetComponent<BriraroAiIniter>().StartAware = true;
        factory.Spawn();
        Frames(150);
        Assert.True(BriraroAiManager.CURRENT.GetEnemy("Enemy").IsInPunchAnim);
        Frames(150);
        Assert.NotSame(player, PlayerActions.CURRENT);
    }

    // J23: the hotswitch key, aimed at an enemy, swaps bodies: the player flies to the enemy's head and the old body dies.
    [Fact]
    public void HotswitchMovesThePlayerIntoTheEnemy()
    {
        StartLevel();
        TeleportPower power = Scenes.BuildHotswitch();
        BriraroAiController enemy = Spawn(new Vector3(0f, -1.6f, 8f), 0f, WeaponSelector.Pistol, AIArchetypeSelector.Idle);
        HandManager.THIS.SpawnWeapon(1); // with a pistol in the hand, whose model hides while the player possesses the enemy
        Frames(20);
        Input.Press(KeyCode.E);
        Frames(2);
        Input.Release(KeyCode.E);
        Frames(60);
        Assert.True(power.HotswitchUsed);
        Assert.Equal(8f, GameObject.FindWithTag("Player").transform.position.z, 1);
        Input.Press(KeyCode.S); // the old body dies 0.75 s later, in time that moves as the player moves
        Frames(45);
        Assert.True(enemy.IsDead);
        Assert.False(enemy.Body.GetComponent<MaterialSwitchEffectManager>().IsSwitchingEffect); // its body's switch to black and back is over, on every part
    }

    // J21: a spawner copies its factory template to one of its points, one enemy on the scene at a time.
    [Fact]
    public void SpawnerSpawnsOneAtATimeUntilItsCountIsSpent()
    {
        StartLevel();
        PejAiSpawner spawner = Scenes.BuildSpawner(new[] { new Vector3(5f, -1.6f, 10f) }, 2);
        Frames(5);
        Assert.Single(BriraroAiManager.CURRENT.controllers);
        Assert.Equal(1, spawner.EnemiesLeft);
        Assert.Equal(2, BriraroAiManager.CURRENT.GetEnemyCountWithSpawners());
    }
}
