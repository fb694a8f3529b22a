using UnityEngine;
using Xunit;

public class WeaponTests : World
{
    static Gun Pistol()
    {
        HandManager.THIS.SpawnWeapon(1);
        Frames(150); // drawn in game time, which runs slow while the player stands
        return (Gun)HandManager.THIS.weapon;
    }

    // J20: a pistol in the hand fires pooled player bullets, one round per shot.
    [Fact]
    public void ShootingSpendsAmmoAndLaunchesPooledBullets()
    {
        StartFightScene();
        Gun gun = Pistol();
        int ammo = gun.ammoCount;
        Click(KeyCode.Mouse0);
        Assert.Equal(ammo - 1, gun.ammoCount);
        Bullet bullet = Object.FindObjectOfType<Bullet>();
        Assert.Equal("PlayerBullet", bullet.name);
        Assert.True(bullet.BulletRigidbody.velocity.magnitude > 20f);
    }

    // J20: throwing the gun leaves the empty hand (the takedown weapon) and sends a pickup with the rounds left flying,
    // recorded into the replay, which comes to rest on the floor and stays there.
    [Fact]
    public void ThrowingLeavesTheHandWithTheTakedownWeapon()
    {
        StartFightScene();
        int ammo = Pistol().ammoCount;
        SHReplays.SHReplaysManager.Instance.StartRecording();
        Click(KeyCode.Mouse1);
        Assert.IsType<TakedownWeapon>(HandManager.THIS.weapon);
        GunPickup thrown = Folders.Pickups.GetComponentInChildren<GunPickup>();
        Assert.NotNull(thrown.GetComponent<LanridorThis>().MimicObject); // J27: the replay records it from its throw on
        Assert.Equal(ammo, thrown.ammoCount);
        Assert.True(thrown.GetComponent<Rigidbody>().velocity.z > 10f);
        TimeControl.forcedTimeScale = 1f;
        for (int i = 0; i < 4; i++, Frames(150)) Assert.InRange(thrown.transform.position.y, -1.6f, 0.1f); // it lands on the floor (top at -1.6) and stays, spinning
    }

    // J20: a story level's gun lies at the player's feet; looking down at it, the empty hand picks it up.
    [Fact]
    public void StoryLevelHoldsTheGunThePlayerPicksUp()
    {
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadNow("BeltatixSuperHotOffice_P");
        Frames(5);
        foreach (CameraLook look in PlayerActions.CURRENT.GetComponentsInChildren<CameraLook>()) look.rotationY = -51f;
        Frames(2);
        Click(KeyCode.Mouse0);
        Frames(30);
        Assert.IsType<PistolGun>(HandManager.THIS.weapon);
    }

    // J20: a bullet breaks the glass it hits: the pane goes and its shards fly.
    [Fact]
    public void GlassBreaksOnABulletHit()
    {
        StartFightScene();
        BreakGlass glass = Scenes.BuildGlass(new Vector3(0f, 0.8f, 4f), new Vector3(2f, 2f, 0.05f));
        Pistol();
        Click(KeyCode.Mouse0);
        Frames(1200); // the bullet flies in game time, slow while the player stands
        Assert.False(glass.gameObject.activeSelf);
        Assert.True(glass.brokenGlassInstance.activeSelf);
    }

    // J20: an armed explosive blows up after its countdown and pushes the rigidbodies within its radius away, not those beyond.
    [Fact]
    public void ExplosionPushesWhatIsNearIt()
    {
        StartFightScene();
        TimeControl.forcedTimeScale = 1f;
        GameObject grenade = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        grenade.AddComponent<Rigidbody>();
        var explosive = grenade.AddComponent<Explosive>();
        explosive.blastwavePrefab = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        Rigidbody near = Box(new Vector3(2f, 0f, 0f)), far = Box(new Vector3(0f, 0f, 20f));
        explosive.Arm();
        Frames(300);
        Assert.True(near.velocity.x > 1f);
        Assert.Equal(Vector3.zero, far.velocity);
        Assert.True(grenade == null);
    }

    // J20: the empty hand takes the grenade lying on the bar below the eyes; fired low at the enemy 8 m straight ahead, the
    // grenade is thrown armed, stops at his legs, stunning him (it rolled on under his hips and blew up 20 m past him), and
    // blows up there after its countdown, not shattered by the hit.
    [Fact]
    public void GrenadeTakenAndFiredExplodes()
    {
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadNow("BeltatixDesperadosBar_P");
        TimeControl.forcedTimeScale = 1f;
        MainDebug.godmodeActive = true; // the bar's enemies shoot back while the countdown runs
        Frames(20);
        foreach (CameraLook look in PlayerActions.CURRENT.GetComponentsInChildren<CameraLook>()) look.rotationY = -22f; // down at the bar
        Frames(1);
        Click(KeyCode.Mouse0);
        Frames(10);
        Assert.IsType<HandGrenade>(HandManager.THIS.weapon);
        foreach (CameraLook look in PlayerActions.CURRENT.GetComponentsInChildren<CameraLook>()) look.rotationY = -10f;
        Click(KeyCode.Mouse0);
        Explosive grenade = Object.FindObjectOfType<Explosive>();
        Assert.Equal(ExplosiveState.Armed, grenade.state);
        for (int i = 0; i < 60 && grenade.state == ExplosiveState.Armed; i++) Frames(1);
        Assert.Equal(ExplosiveState.Exploding, grenade.state);
        Assert.Contains(Object.FindObjectsOfType<PejAiBody>(), guy => Vector3.Distance(guy.transform.position, grenade.transform.position) < 1f);
        Frames(60);
        Assert.Null(Object.FindObjectOfType<Explosive>());
        Assert.Contains(Object.FindObjectsOfType<PejAiBody>(), guy => guy.HasEverBeenStunned);
    }

    static Rigidbody Box(Vector3 at)
    {
        GameObject box = GameObject.CreatePrimitive(PrimitiveType.Cube);
        box.transform.position = at + new Vector3(0f, 0f, 5f);
        var body = box.AddComponent<Rigidbody>();
        body.useGravity = false;
        return body;
    }
}
