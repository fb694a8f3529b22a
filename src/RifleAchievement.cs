/// <summary>
/// The rifle kills counted for the achievements (the shared weapon counters under
/// "RifleAchievement.").
/// </summary>
[DataSerialize]
public class RifleAchievement : WeaponAchievement
{
}
