// The shotgun kills counted for the achievements (the shared weapon counters under "ShotgunAchievement.").
[DataSerialize]
public class ShotgunAchievement : WeaponAchievement
{
}
