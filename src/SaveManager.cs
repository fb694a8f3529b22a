/*
 * Keeps game progress in memory as a key/value dictionary behind a lazily created singleton, and
 * writes it out through an ISHStorage. Save splits the values into typed dictionaries and
 * serializes them to one string. It wraps that string in a small binary record and writes it to
 * one of three rotating files. Load clears the dictionary and tries the stored files in the order
 * storage returns them, keeping the first that reads and parses. SetValue and GetValue only touch
 * memory, so changes reach disk only on the next Save.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds all progress and settings as loose key/value pairs in SaveData. Only bool, int, float and
/// string values survive Save; a LevelInfo is saved as its ID (one without an ID as its scene's level's).
/// </summary>
public class SaveManager
{
    #region "Keys from the save"

    public const string LastPlayedLevel = "lastPlayedLevel";
    public const string HighestFinishedLevel = "highestfinishedLevel";
    public const string WasPlayedBefore = "WasPlayedBefore";
    public const string TotalKills = "totalKills";
    public const string NewModifier = "newModifierUnlocked";
    public const string StoryModeFinished = "storyFinished";
    public const string PersonalBestPrefix = "personalBest";
    public const string ThrownOutOfSystem = "forcedQuit";
    public const string InvertMouse = "invertMouse";
    public const string AttractBlackBg = "attractBlackBg";
    public const string LastInputDevice = "lastInputDevice";
    public const string DisplayBetaEnding = "displayBetaEnding";
    public const string AchievementStats = "achievementStats";
    public const string AchievementInfo = "achievementInfo";
    public const string MenuStartInterpolator = "menuStartInterpolator";
    // Endless
    public const string EndlessKillCount = "endlessKillCount";
    // Arcade
    public const string AppUnlocked = "unlocked";
    public const string RepleyUploaded = "repleyUploaded";

    public const string HallOfFame = "hallOfFame";	//strings with enter separator

    public const string TheyAreYourTools = "theyAreYourTools";
    public const string Subway = "subway";
    public const string HotswitchReady = "hotswitchReady";
	public const string LevelTime = "levelTime";
	public const string LevelKills = "levelKills";	//positive/negative

    public const string Settings = "settings";

    public const string UnlockedFolderTags = "tags";

    public const string ChallengeProgressInfo = "challengeProgressInfo";
    public const string UnlockEverything = "unlockEverything";

    public const string AllHackingRead = "allHackingRead";
    
    public const string FirstLaunch = "firstLaunch";

    public const string TreeDudeBestScore = "treeDudeBestScore";

    public const string Halloween = "halloween";
    #endregion

    // Save file name.
    protected const string saveFileName = "/super.hot";
    protected const string launcherInfoFileName = "/launcher-info.json";

    #region "Scream"

    /// <summary>
    /// Set to true by every Save call; nothing here sets it back to false.
    /// </summary>
    public static bool savedGame = false;
    /// <summary>
    /// Set by the constructor when the base save file is absent from the save directory at the
    /// moment the manager is created.
    /// </summary>
    public static bool createdSave = false;

    #endregion

    /// <summary>
    /// Starts far below zero so the first save of a session can never fall inside the 10-second
    /// overwrite window of GetNextFileName.
    /// </summary>
    protected float saveTimestamp = -100;

    #region "Singleton variable - DO NOT WRITE ANYTHING HERE"

    private static SaveManager _saveManager;

    #endregion

    // Singleton instance.
    public static SaveManager Instance
    {
        get
        {
            // Built on first access; RecreateStorage clears this field so the next access
            // constructs a fresh manager with new storage.
            if (_saveManager == null)
            {
                _saveManager = new SaveManager();
            }
            return _saveManager;
        }
    }

    /// <summary>
    /// Public and changed in place by Load, ResetStory and ResetSave rather than reassigned, so
    /// references held elsewhere stay valid.
    /// </summary>
    public Dictionary<string, object> SaveData = new Dictionary<string, object>();

    public ISHStorage storage;

    protected Action OnLoadAsync;
    public Action OnRecreate;
    public OnRecreateStorageDelegate OnRecreateStorage;

    public delegate void OnRecreateStorageDelegate();

    #region "Constructors"

    /// <summary>
    /// Default constructor.
    /// </summary>
    public SaveManager()
    {
        // Storage is the PC implementation, and only the base file name is checked for here, not
        // the rotated _2 and _3 files.
        storage = new PCStorage();
        if (!File.Exists(PCStorage.SaveDirectory + saveFileName))
        {
            createdSave = true;
        }
    }

    #endregion

    #region "saving functions"

    /// <summary>
    /// Returns an empty list when nothing is stored under UnlockedFolderTags; otherwise the stored
    /// string is deserialized as a list of ints.
    /// </summary>
    public List<int> GetTags()
    {
        List<int> tags = new List<int>();
        object wrapToJsonString = this.GetValue(SaveManager.UnlockedFolderTags, null);
        if (wrapToJsonString != null)
        {
            tags = JsonSerializer.Deserialize<List<int>>(wrapToJsonString as string);
        }

        return tags;
    }
    /// <summary>
    /// Adds a tag only once: with stored tags [1, 3], adding 3 returns without writing, while
    /// adding 5 stores the serialized [1, 3, 5]. Only SaveData changes, so Save must run before the
    /// tag reaches disk.
    /// </summary>
    public void AddUnlockedFolderTag(int tag)
    {
        List<int> tags = null;
        object wrapToJsonString = this.GetValue(SaveManager.UnlockedFolderTags, null);
        if (wrapToJsonString != null)
        {
            tags = JsonSerializer.Deserialize<List<int>>(wrapToJsonString as string);
        }

        if (tags != null)
        {
            for (int i = 0; i < tags.Count; i++)
                if (tags[i] == tag)
                {
                    return;
                }
            tags.Add(tag);
            string text = JsonSerializer.Serialize(tags); 
            this.SetValue(SaveManager.UnlockedFolderTags, text);
        }
        else
        {
            // No list stored yet, so a new one-element list is written.
            List<int> newTag = new List<int>();
            newTag.Add(tag);
            string text = JsonSerializer.Serialize(newTag);
            this.SetValue(SaveManager.UnlockedFolderTags, text);
        }
    }

    /// <summary>
    /// Saves the saveData dictionary in a save file.
    /// </summary>
    public virtual void Save()
    {
        // The flag is set and AchievementSerializer is told to save before the progress file is
        // written; a failed write is only logged by WriteBytes, so it does not surface here as an
        // exception.
        savedGame = true;
        AchievementSerializer.Instance.Save();
        // Try to serialize.
        byte[] saveBytes = SerializeToBytes();

        WriteBytes(saveBytes, GetNextFileName());
    }

    /// <summary>
    /// Builds the JSON text by hand and writes it to its own file through storage, outside the
    /// three-file rotation. The path is the folder containing Application.dataPath with each
    /// backslash doubled, so C:\Game becomes C:\\Game, a valid JSON escape.
    /// </summary>
    public void SaveLauncherInfo(string killstagramID, string claimToken)
    {
        var json =
              "{\n"
              + "    \"KillstagramID\": \"" + killstagramID + "\",\n"
              + "    \"ClaimToken\": \"" + claimToken + "\",\n";
        json +=
              "    \"Path\": \"" + Path.GetDirectoryName(Application.dataPath).Replace("\\", "\\\\") + "\"\n"
              + "}";

        // The JSON should never be too big.
        storage.WriteText(launcherInfoFileName, json);
    }

    /// <summary>
    /// Loads the data to saveData dictionary, if there is one, from a save file.
    /// </summary>
    public virtual void Load()
    {
        (new DictionaryTypesWrapper()).ToObjectDictionary(SaveData);
        // Try the newest file and check the older ones if it's corrupted.
        string[] files = storage.GetFiles();

        // SaveData was emptied just above, so if every file fails the game continues with empty
        // data rather than stale values. A file that fails leaves SaveData untouched, because
        // parsing completes before ToObjectDictionary replaces the contents.
        for (int i = 0; i < files.Length; i++)
        {
            byte[] saveBytes = ReadBytes(files[i]);
            if (saveBytes != null && DeserializeBytes(saveBytes))
            {
                return;
            }
        }

        Debug.Log("Failed to load any save file");
    }

    /// <summary>
    /// Loads the data to saveData dictionary, if there is one, from a save file.
    /// onLoadAsyncDelegate is called when saveData is loaded.
    /// </summary>
    public virtual void LoadAsync(Action onLoadAsyncDelegate)
    {
        // Runs the synchronous Load on the calling thread and only then invokes the callback, so
        // the callback always sees SaveData already filled.
        Load();
    onLoadAsyncDelegate.Invoke();
    }

    private byte[] SerializeToBytes()
    {

        // The wrapper skips values of any other type, such as null or a double, so they are gone
        // after the next Load.
        string stringifiedSave = JsonSerializer.Serialize(new DictionaryTypesWrapper(SaveData));

        return WriteStringRecord(stringifiedSave);
    }

    /// <summary>
    /// Writes a single string in the binary record layout used by the save files.
    /// </summary>
    private static byte[] WriteStringRecord(string text)
    {
        // Layout: a zero byte, four ints (1, -1, 1, 0) forming a 16-byte header body, a record
        // byte 6, an int 1, the string with BinaryWriter's length prefix, and a closing byte 11.
        // ReadStringRecord relies on these exact sizes.
        using (MemoryStream stream = new MemoryStream())
        using (BinaryWriter writer = new BinaryWriter(stream, System.Text.Encoding.UTF8))
        {
            // Header record.
            writer.Write((byte)0);
            writer.Write(1);
            writer.Write(-1);
            writer.Write(1);
            writer.Write(0);
            // String record.
            writer.Write((byte)6);
            writer.Write(1);
            writer.Write(text);
            // End record.
            writer.Write((byte)11);
            writer.Flush();
            return stream.ToArray();
        }
    }

    /// <summary>
    /// Reads a single string stored in the binary record layout used by the save files.
    /// </summary>
    private static string ReadStringRecord(Stream stream)
    {
        using (BinaryReader reader = new BinaryReader(stream, System.Text.Encoding.UTF8))
        {
            // Only the marker bytes 0 and 6 are checked; the 16 header bytes and the int before
            // the string are skipped unread, and the closing byte is never read. Disposing the
            // reader also disposes the stream passed in.
            if (reader.ReadByte() != 0)
            {
                throw new InvalidDataException("Unexpected save header");
            }
            reader.ReadBytes(16);
            if (reader.ReadByte() != 6)
            {
                throw new InvalidDataException("Unexpected save record");
            }
            reader.ReadInt32();
            return reader.ReadString();
        }
    }

    private string GetNextFileName()
    {
        // Within 10 seconds of the previous call, the newest file is overwritten instead of
        // rotating. For example, saves at 50 s and 55 s share one file. The timestamp refreshes on
        // every call, so saves kept under 10 s apart keep reusing that file.
        float lastSaveTimestamp = saveTimestamp;
        saveTimestamp = Time.realtimeSinceStartup;
        string[] names = storage.GetFiles();
        // An empty store starts with the base file name.
        if (names.Length == 0)
        {
            return saveFileName;
        }
        else
        {
            // On the first call of a session lastSaveTimestamp is -100, so this test fails and
            // rotation goes ahead.
            if (Time.realtimeSinceStartup - 10 < lastSaveTimestamp)
            {
                return names[0];
            }
            // Rotation follows the first name storage returns: _3 is followed by the base file, _2
            // by _3, and anything else, including the base file, by _2. For example, if that name
            // is /super_2.hot, the next save goes to /super_3.hot.
            if (names[0].Contains("_3"))
            {
                return saveFileName;
            }
            else if (names[0].Contains("_2"))
            {
                return "/super_3.hot";
            }
            else
            {
                return "/super_2.hot";
            }
        }
    }

    /// <summary>
    /// Storage errors are caught and logged, so callers such as Save get no exception or result for
    /// a failed write.
    /// </summary>
    private void WriteBytes(byte[] bytes, string fileName)
    {
        try
        {
            storage.WriteBytes(fileName, bytes);
        }
        catch (Exception e)
        {
            Debug.Log("Error when writing to file " + fileName + ":" + e);
        }
    }

    /// <summary>
    /// Returns null on any storage error, which Load treats as a failed file before moving to the
    /// next one.
    /// </summary>
    private byte[] ReadBytes(string fileName)
    {
        try
        {
            return storage.ReadBytes(fileName);
        }
        catch (Exception e)
        {
            Debug.Log("Error when reading file: " + e);
            return null;
        }
    }

    /// <summary>
    /// Returns false on any failure: a wrong marker byte, unparsable text, a null result, or a key
    /// present in two typed dictionaries, which makes Add in ToObjectDictionary throw.
    /// </summary>
    private bool DeserializeBytes(byte[] bytes)
    {

        try
        {
            using (MemoryStream stream = new MemoryStream(bytes))
            {
                JsonSerializer.Deserialize<DictionaryTypesWrapper>(ReadStringRecord(stream))
                    .ToObjectDictionary(SaveData);
            }
            return true;
        }
        catch (Exception e)
        {
            Debug.Log("Error when deserializing save data: " + e);
            return false;
        }
    }

    /// <summary>
    /// Deletes every save file and empties SaveData.
    /// </summary>
    public virtual void ResetSave()
    {
        // Every rotated save file is deleted and SaveData in memory is emptied.
        foreach (string name in storage.GetFiles())
        {
            storage.Delete(name);
        }
        SaveData.Clear();
    }

    public virtual void RecreateStorage(Action onRecreate)
    {
        // Only drops the singleton; the next Instance access constructs a new manager whose
        // SaveData is empty until Load runs.
        _saveManager = null;
    }

    #endregion

    #region "get/set functions"

    /// <summary>
    /// Overwrites any earlier value for the key, in memory only.
    /// </summary>
    public void SetValue(string key, object value)
    {
        SaveData[key] = value;
    }

    /// <summary>
    /// A key stored with a null value returns null, not the default.
    /// </summary>
    public object GetValue(string key, object defaultValue = null)
    {
        if (!SaveData.ContainsKey(key))
        {
            return defaultValue;
        }

        return SaveData[key];
    }

    #endregion

    #region "Clear save data for endless mode"

    /// <summary>
    /// Removes story progress and unlocked tags but keeps other keys such as kill counts and
    /// settings, then writes to disk at once through Save.
    /// </summary>
    public void ResetStory()
    {
        SaveData.Remove(LastPlayedLevel);
        SaveData.Remove(HighestFinishedLevel);
        SaveData.Remove(WasPlayedBefore);
        SaveData.Remove(StoryModeFinished);
        SaveData.Remove(UnlockedFolderTags);
        Save();
    }

    #endregion

    #region "save data helper classes"

    /// <summary>
    /// Splits the mixed-type SaveData into one dictionary per supported type so each can be
    /// serialized with a concrete value type, and merges them back on load.
    /// </summary>
    public class DictionaryTypesWrapper
    {
        public Dictionary<string, bool> booleanDictionary = new Dictionary<string, bool>();
        public Dictionary<string, int> intDictionary = new Dictionary<string, int>();
        public Dictionary<string, float> floatDictionary = new Dictionary<string, float>();
        public Dictionary<string, string> stringDictionary = new Dictionary<string, string>();

        public DictionaryTypesWrapper()
        {
        }

        /// <summary>
        /// Each key lands in at most one typed dictionary because source keys are unique; values of
        /// any other type, including null, are skipped.
        /// </summary>
        public DictionaryTypesWrapper(Dictionary<string, object> source)
        {
            foreach (KeyValuePair<string, object> pair in source)
            {
                object value = source[pair.Key];
                if (value is bool)
                {
                    booleanDictionary.Add(pair.Key, (bool)value);
                }
                else if (value is int)
                {
                    intDictionary.Add(pair.Key, (int)value);
                }
                else if (value is float)
                {
                    floatDictionary.Add(pair.Key, (float)value);
                }
                else if (value is string)
                {
                    stringDictionary.Add(pair.Key, (string)value);
                }
                else if (value is LevelInfo)
                {
                    // One made with only a scene file name (ID -1) is kept as the level that scene holds.
                    intDictionary.Add(pair.Key, ((LevelInfo)value).ID != -1 ? ((LevelInfo)value).ID : LevelSetup.GetLevelInfoBySceneFileName(((LevelInfo)value).SceneFileName).ID);
                }
            }
        }

        /// <summary>
        /// Expects the four-element order that ToStringArray writes: booleans, ints, floats,
        /// strings.
        /// </summary>
        public DictionaryTypesWrapper(string[] source)
        {
            booleanDictionary = JsonSerializer.Deserialize<Dictionary<string, bool>>(source[0]);
            intDictionary = JsonSerializer.Deserialize<Dictionary<string, int>>(source[1]);
            floatDictionary = JsonSerializer.Deserialize<Dictionary<string, float>>(source[2]);
            stringDictionary = JsonSerializer.Deserialize<Dictionary<string, string>>(source[3]);
        }

        /// <summary>
        /// Clears dest first, so the result replaces rather than merges; the empty wrapper in Load
        /// relies on this just to empty SaveData. Add throws if a key appears in more than one
        /// typed dictionary.
        /// </summary>
        public void ToObjectDictionary(Dictionary<string, object> dest)
        {
            dest.Clear();
            foreach (var keyPair in booleanDictionary)
            {
                dest.Add(keyPair.Key, booleanDictionary[keyPair.Key]);
            }
            foreach (var keyPair in intDictionary)
            {
                dest.Add(keyPair.Key, intDictionary[keyPair.Key]);
            }
            foreach (var keyPair in floatDictionary)
            {
                dest.Add(keyPair.Key, floatDictionary[keyPair.Key]);
            }
            foreach (var keyPair in stringDictionary)
            {
                dest.Add(keyPair.Key, stringDictionary[keyPair.Key]);
            }
        }

        /// <summary>
        /// dest needs at least four slots and receives the same order the string-array constructor
        /// reads.
        /// </summary>
        public void ToStringArray(string[] dest)
        {
            dest[0] = JsonSerializer.Serialize(booleanDictionary);
            dest[1] = JsonSerializer.Serialize(intDictionary);
            dest[2] = JsonSerializer.Serialize(floatDictionary);
            dest[3] = JsonSerializer.Serialize(stringDictionary);
        }
    }

    #endregion

}
