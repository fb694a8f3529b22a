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

    // J20: throwing the gun leaves the empty hand (the takedown weapon) and sends a pickup with the rounds left flying.
    [Fact]
    public void ThrowingLeavesTheHandWithTheTakedownWeapon()
    {
        StartFightScene();
        int ammo = Pistol().ammoCount;
        Click(KeyCode.Mouse1);
        Assert.IsType<TakedownWeapon>(HandManager.THIS.weapon);
        GunPickup thrown = Folders.Pickups.GetComponentInChildren<GunPickup>();
        Assert.Equal(ammo, thrown.ammoCount);
        Assert.True(thrown.GetComponent<Rigidbody>().velocity.z > 10f);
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
}
