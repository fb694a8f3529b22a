/// <summary>
/// The melee kills counted for the achievements (the shared weapon counters under
/// "MeleeAchievement.").
/// </summary>
[DataSerialize]
public class MeleeAchievement : WeaponAchievement
{
}
