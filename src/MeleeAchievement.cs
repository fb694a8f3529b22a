// The melee kills counted for the achievements (the shared weapon counters under "MeleeAchievement.").
[DataSerialize]
public class MeleeAchievement : WeaponAchievement
{
}
