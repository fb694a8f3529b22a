using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// The platform's achievements: made for the platform the game runs on (Steam on PC), one
/// SystemAchievement per entry of the platform's data file
/// (Resources/Achievements/&lt;platform&gt;), stats stored when a report changed them.
/// </summary>
public abstract class SystemAchievementManager
{
    static SystemAchievementManager instance;

    // The last manager made becomes Instance; the first use makes the one for the platform.
    public static SystemAchievementManager Instance
    {
        get
        {
            // PC builds report to Steam; the GOG and Origin builds make their own manager first.
            if (instance == null) new SteamAchievementManager("steam");
            return instance;
        }
    }

    public readonly string platform;
    public readonly Dictionary<string, SystemAchievement> Achievements = new Dictionary<string, SystemAchievement>();
    public XDocument AchievementData;
    public bool StatChanged;

    protected SystemAchievementManager(string system)
    {
        instance = this;
        platform = system;
        CreateDirectoryStructure();
    }

    // Entries the platform does not have read as null.
    public SystemAchievement this[string key]
    {
        get
        {
            SystemAchievement a;
            return Achievements.TryGetValue(key, out a) ? a : null;
        }
    }

    public virtual void CreateDirectoryStructure()
    {
        AchievementData = XDocument.Parse(Resources.Load<TextAsset>("Achievements/" + platform).text);
    }

    public abstract bool SystemReady();

    public virtual void StoreStats()
    {
    }

    public virtual void Update()
    {
        if (StatChanged) StoreStats();
    }
}
