// The rifle kills counted for the achievements (the shared weapon counters under "RifleAchievement.").
[DataSerialize]
public class RifleAchievement : WeaponAchievement
{
}
