/// <summary>
/// The shotgun kills counted for the achievements (the shared weapon counters under
/// "ShotgunAchievement.").
/// </summary>
[DataSerialize]
public class ShotgunAchievement : WeaponAchievement
{
}
