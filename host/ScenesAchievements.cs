// The achievements' part of a level scene: the AchievementManager object with what it looks up beside it (LevelData,
// GameAchievement and the weapon counters: WeaponAchievement and one component per weapon kind).
using UnityEngine;

public static partial class Scenes
{
    public static void AddAchievements()
    {
        var go = new GameObject("AchievementManager");
        go.AddComponent<LevelData>();
        go.AddComponent<GameAchievement>();
        go.AddComponent<WeaponAchievement>();
        go.AddComponent<KatanaAchievement>();
        go.AddComponent<PistolAchievement>();
        go.AddComponent<ShotgunAchievement>();
        go.AddComponent<RifleAchievement>();
        go.AddComponent<MeleeAchievement>();
        go.AddComponent<AchievementManager>();
    }
}
