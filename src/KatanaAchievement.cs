/// <summary>
/// The katana's weapon counters: bullets cut, throw kills, enemies nailed by a thrown katana.
/// </summary>
[DataSerialize]
public class KatanaAchievement : WeaponAchievement
{
    [DataSerialize] public float bulletCut { get { return Get("bulletCut"); } set { Set("bulletCut", value); } }
    [DataSerialize] public float throwKill { get { return Get("throwKill"); } set { Set("throwKill", value); } }
    [DataSerialize] public float enemiesAttached { get { return Get("enemiesAttached"); } set { Set("enemiesAttached", value); } }

    public void BulletCut() { bulletCut++; }

    public void ThrowKill(float distance)
    {
        throwKill++;
        CurrentWeapon.throwKill++;
    }

    public void EnemieAttached() { enemiesAttached++; }
}
