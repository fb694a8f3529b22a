// The pistol kills counted for the achievements (the shared weapon counters under "PistolAchievement.").
[DataSerialize]
public class PistolAchievement : WeaponAchievement
{
}
