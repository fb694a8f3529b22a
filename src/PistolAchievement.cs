/// <summary>
/// The pistol kills counted for the achievements (the shared weapon counters under
/// "PistolAchievement.").
/// </summary>
[DataSerialize]
public class PistolAchievement : WeaponAchievement
{
}
