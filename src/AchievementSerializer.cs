/*
 * Keeps a table of numeric stats and a table of boolean achievement flags, and saves both as JSON
 * strings through SaveManager. The first access to Instance builds the stats table by reflection.
 * Every class marked DataSerialize adds one entry per marked property, keyed
 * "TypeName.PropertyName" and starting at 0f. Saved values are then merged in. GameAchievement's
 * property reads and writes its entry in that shared table, so it works only after the singleton
 * has registered the key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
class DataSerialize : Attribute
{

}

[Serializable]
public class AchievementSerializer  {

    static AchievementSerializer instance;

    public Dictionary<string, object> Stats;

    Dictionary<string, bool> achievements;


    const string pathToResource = "Resources";
    const string achievementFolder = "Achievement";
    const string globalAchievementPath = "AchievementBT";
    const string removedAchievementPath = "RemovedAchievementBT";
    const string levelAchievementPath = "LevelAchievementBT";
    bool initialized;

    public static AchievementSerializer Instance 
    {
        get
        {
            if (instance == null)
                instance = new AchievementSerializer();

            return instance;
        }
    }

    public AchievementSerializer()
    {
        if (initialized) return;
        Stats = new Dictionary<string, object>();
        achievements = new Dictionary<string, bool>();

        foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
        {
            foreach (var type in a.GetTypes())
            {
                if (type.IsClass && type.IsDefined(typeof(DataSerialize), false))
                {
                    foreach (PropertyInfo p in type.GetProperties())
                    {
                        if (p.IsDefined(typeof(DataSerialize), true))
                        {
                            // Add throws if a key repeats, for example when two marked classes
                            // with the same simple name in different namespaces each declare the
                            // same marked property.
                            Stats.Add(type.Name + "." + p.Name, 0f);
                        }
                    }
                }
            }
        }
        // Load runs after the scan, so saved stats are kept only for keys the scan just created.
        Load();
        initialized = true;
    }

    void PopulateAchievementDict(string key, string prefix = "")
    {
        if (prefix != "")
            prefix += ".";
        // An existing key is left alone, so a flag is never reset to false here. With prefix
        // "level" and key "x", the stored key is "level.x".
        if (!achievements.ContainsKey(prefix + key))
            achievements.Add(prefix + key, false);
    }

    public bool CheckAchievement(string key)
    {
        // Unknown keys read as not completed instead of throwing.
        return achievements.ContainsKey(key) && achievements[key];
    }

    public void AchievementCompleted(string key)
    {
        // The indexer adds a missing key, so any string can be marked complete.
        achievements[key] = true;
    }

    void Load()
    {
        LoadDictionary("achievementStats", Stats);
        LoadDictionary("achievementInfo", achievements);
    }

    void LoadDictionary<T, TD>(string loadKey, Dictionary<T, TD> dict)
    {
        var val = SaveManager.Instance.GetValue(loadKey, null);
        // If nothing is saved under loadKey, the dictionary keeps its constructed contents.
        if (val != null)
        {
            var data = JsonSerializer.Deserialize<Dictionary<T, TD>>(val as string);
            if (data == null) return;

            foreach (KeyValuePair<T, TD> kvp in data)
            {
                // Stat keys are restored only if already present, so saved entries for stats that no
                // longer exist are dropped. All saved achievement keys are restored.
                if (dict.ContainsKey(kvp.Key) || ReferenceEquals(dict, achievements))
                {
                    dict[kvp.Key] = data[kvp.Key];
                }
            }
        }
    }

    public void Save()
    {
        // Null tables are replaced with empty ones, so both save keys are always written.
        if (Stats == null) Stats = new Dictionary<string, object>();
        if (achievements == null) achievements = new Dictionary<string, bool>();

        SaveDictionary("achievementStats", Stats);
        SaveDictionary("achievementInfo", achievements);
    }

    void SaveDictionary<T, TD>(string saveKey, Dictionary<T, TD> dict)
    {

        string val = JsonSerializer.Serialize(dict);
        SaveManager.Instance.SetValue(saveKey, val);
    }
}

[DataSerialize]
public class GameAchievement : MonoBehaviour
{
    [DataSerialize]
    public virtual float displayBetaEnding
    {
        get
        {
            // The key uses the runtime type's name, so the read throws KeyNotFoundException unless
            // that exact type name was registered. The unboxing cast also needs the stored object
            // to be a boxed float.
            return (float)AchievementSerializer.Instance.Stats[this.GetType().Name + ".displayBetaEnding"];
        }
        set
        {
            // Writing through the indexer creates the entry if it is missing.
            AchievementSerializer.Instance.Stats[this.GetType().Name + ".displayBetaEnding"] = value;
        }
    }
}
