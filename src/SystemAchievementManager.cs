using System;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// The platform's achievements: made for the platform the game runs as (the PLATFORM setting:
/// steam, gog or origin; Steam when none is given), one SystemAchievement per entry of the
/// platform's data file (Resources/Achievements/&lt;platform&gt;), stats stored when a report
/// changed them.
/// </summary>
public abstract class SystemAchievementManager
{
    static SystemAchievementManager instance;

    // The last manager made becomes Instance; the first use makes the one for the platform.
    public static SystemAchievementManager Instance
    {
        get
        {
            if (instance != null) return instance;
            string system = (Environment.GetEnvironmentVariable("PLATFORM") ?? "steam").ToLowerInvariant();
            if (system == "gog") new GogAchievementManager(system);
            else if (system == "origin") new OriginAchievementManager(system);
            else new SteamAchievementManager("steam");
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
