/*
 * Loads level, endless-level, modifier and challenge definitions from the GameData XML resource
 * into static lists, then drives each scene's startup, level progression and save bookkeeping.
 * Awake builds the tables in a fixed order: modifiers first, then challenges that refer to
 * modifier IDs, then levels whose challenge par times refer to challenge IDs. It then resolves
 * CurrentLevelInfo for the loaded scene and attaches extra components, flow control and endless
 * mode. Static helpers look levels up by scene name, display name or ID, pick the next or previous
 * level, and record the highest finished level and challenge progress through SaveManager. Scene
 * changes go through LoadLevel, which runs the Open coroutine on the scene's LevelSetup when one
 * exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Assets.Scripts.Utilities;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utilities.CameraEffects;

/// <summary>
/// Scene component plus static registry of level data; most state is static, so it outlives each
/// scene's instance.
/// </summary>
public class LevelSetup : MonoBehaviour
{
  /// <summary>
  /// Lazily finds and caches the scene's LevelSetup; Unity's bool test on a destroyed object is
  /// false, so a stale cache from an unloaded scene triggers a fresh search.
  /// </summary>
  public static LevelSetup Instance
  {
    get
    {
      if (!LevelSetup.instance)
        LevelSetup.instance = UnityEngine.Object.FindObjectOfType<LevelSetup>();
      return LevelSetup.instance;
    }
  }

  public static bool IsEndless { get; private set; }

  public static bool IsMenu { get; private set; }

  /// <summary>
  /// Every Level element under a Story element becomes a story level, in document order, with ID
  /// equal to its position (0, 1, 2, ...), so story IDs and list indexes agree.
  /// </summary>
  private static void LoadStoryLevels(XDocument data)
  {
    IEnumerable<XElement> enumerable = from e in data.Descendants("Story").Descendants("Level")
                                       select e;
    IList<XElement> list = enumerable as IList<XElement> ?? enumerable.ToList<XElement>();
    for (int i = 0; i < list.Count<XElement>(); i++)
      LevelSetup.AddLevelInfo(list[i], i);
  }

  /// <summary>
  /// Builds one LevelInfo from an XML element and appends it to Levels. The scene attribute is
  /// required; intermission, ignoreInChallenges and talking are flags set by the mere presence of
  /// the attribute, whatever its value.
  /// </summary>
  public static void AddLevelInfo(XElement element, int id = -1)
  {
    XAttribute xattribute = element.Attribute("scene");
    LevelInfo levelInfo = new LevelInfo();
    levelInfo.SceneFileName = xattribute.Value;
    levelInfo.IsIntermission = (element.Attribute("intermission") != null);
    levelInfo.IgnoreInChallenges = (element.Attribute("ignoreInChallenges") != null);
    levelInfo.IsTalking = (element.Attribute("talking") != null);
    if (element.Attribute("name") != null)
    {
      // UniqueSHName holds the name after T, while RawName keeps the attribute text unchanged.
      levelInfo.UniqueSHName = element.Attribute("name").Value.T(Array.Empty<string>());
      levelInfo.RawName = element.Attribute("name").Value;
    }
    if (element.Attribute("excludeFromChallenges") != null)
    {
      // Comma-separated challenge IDs, e.g. "2,5" adds 2 and 5; int.Parse throws on any entry that
      // is not an integer.
      string[] excludedIds = element.Attribute("excludeFromChallenges").Value.Split(',');
      for (int i = 0; i < excludedIds.Length; i++)
      {
        int item = int.Parse(excludedIds[i]);
        levelInfo.ExcludeFromChallenges.Add(item);
      }
    }
    // Commas become dots and parsing uses en-US number format, so "12,5" and "12.5" both give 12.5
    // on any system locale.
    if (element.Attribute("rt") != null)
      levelInfo.realTimePar = float.Parse(element.Attribute("rt").Value.ToString().Replace(',', '.'), global::System.Globalization.CultureInfo.GetCultureInfo("en-US").NumberFormat);
    if (element.Attribute("gt") != null)
      levelInfo.gameTimePar = float.Parse(element.Attribute("gt").Value.ToString().Replace(',', '.'), global::System.Globalization.CultureInfo.GetCultureInfo("en-US").NumberFormat);
    if (element.Attribute("ht") != null)
      levelInfo.hotswitchTimePar = float.Parse(element.Attribute("ht").Value.ToString().Replace(',', '.'), global::System.Globalization.CultureInfo.GetCultureInfo("en-US").NumberFormat);
    if (element.Attribute("mt") != null)
      levelInfo.modTimePar = float.Parse(element.Attribute("mt").Value.ToString().Replace(',', '.'), global::System.Globalization.CultureInfo.GetCultureInfo("en-US").NumberFormat);
    levelInfo.Tags = element.Value.T(Array.Empty<string>()).Split(',');
    levelInfo.Tags = new string[]
    {
      "▀▄ █ ▌ ░ ▒ ▓ ■▪",
      "▀▄ █ ▌ ░ ▒ ▓ ■▪",
      "▀▄ █ ▌ ░ ▒ ▓ ■▪",
      "▀▄ █ ▌ ░ ▒ ▓ ■▪",
      "▀▄ █ ▌ ░ ▒ ▓ ■▪",
      "▀▄ █ ▌ ░ ▒ ▓ ■▪"
    };
    if (element.Attribute("interapp") != null)
      levelInfo.interapp = (string)element.Attribute("interapp");
    if (element.Attribute("addObject") != null)
      levelInfo.AdditionalComponent = (string)element.Attribute("addObject");
    if (element.Attribute("onRestart") != null)
      levelInfo.LevelOnRestart = element.Attribute("onRestart").Value;
    if (element.Attribute("flowControl") != null)
      levelInfo.FlowControl = element.Attribute("flowControl").Value;
    if (element.Attribute("secrets") != null)
      levelInfo.Secrets = int.Parse(element.Attribute("secrets").Value);
    // Levels without a levelmusic attribute get MUSIC_1; ScriptsHaveLoaded plays nothing only when
    // this is an empty string.
    if (element.Attribute("levelmusic") != null)
      levelInfo.LevelMusic = element.Attribute("levelmusic").Value;
    else
      levelInfo.LevelMusic = "MUSIC_1";
    levelInfo.LevelTime.challengesTime = new Dictionary<int, float>();
    // Reads an optional par time per known challenge from attributes named challenge_<ID>, e.g.
    // challenge_3="40,5" stores 40.5 under key 3. AllChallenges must already be filled, which is
    // why Awake runs PrepareChallenges before PrepereLevels.
    for (int i = 0; i < GameplayModifiers.AllChallenges.Count; i++)
    {
      ChallengeInfo info = GameplayModifiers.AllChallenges[i];
      if (element.Attribute($"challenge_{info.ID}") != null)
        levelInfo.ChallengesTimesPars.Add(info.ID, float.Parse(element.Attribute($"challenge_{info.ID}").Value.Replace(',', '.'), CultureInfo.GetCultureInfo("en-US").NumberFormat));
    }
    // Defaults to -1 when called without an id; lookups treat -1 as an unresolved level.
    levelInfo.ID = id;
    LevelSetup.Levels.Add(levelInfo);
  }

  /// <summary>
  /// Builds one endless LevelInfo and appends it to EndlessLevels. Only the scene attribute is
  /// required; all requirements and modes are optional.
  /// </summary>
  public static void AddEndlessLevelInfo(XElement element)
  {
    XAttribute xattribute = element.Attribute("scene");
    LevelInfo levelInfo = new LevelInfo();
    levelInfo.SceneFileName = xattribute.Value;
    levelInfo.endlessInfo = new EndlessInfo();
    if (element.Attribute("name") != null)
    {
      levelInfo.UniqueSHName = element.Attribute("name").Value.T(Array.Empty<string>());
      levelInfo.RawName = element.Attribute("name").Value.T(Array.Empty<string>());
    }
    if (element.Attribute("levelRequired") != null)
      levelInfo.endlessInfo.requirePrevLevel = LevelSetup.GetLevelInfoBySceneFileName((string)element.Attribute("levelRequired"), -1);
    if (element.Attribute("killsRequired") != null)
      levelInfo.endlessInfo.killsRequired = (int)element.Attribute("killsRequired");
    if (element.Attribute("requiredLevelScore") != null)
    {
      // Only the name is stored here; LoadEndlessLevels resolves it after all endless levels
      // exist, so it may name a level defined later in the file.
      levelInfo.endlessInfo.requiredLevelName = (string)element.Attribute("requiredLevelScore");
      if (element.Attribute("killsOnLevelRequired") != null)
        levelInfo.endlessInfo.killsOnLevelRequired = (int)element.Attribute("killsOnLevelRequired");
    }
    // Read after levelRequired, so when both attributes are present this one wins.
    if (element.Attribute("requirePrevLevel") != null)
      levelInfo.endlessInfo.requirePrevLevel = LevelSetup.GetLevelInfoBySceneFileName((string)element.Attribute("requirePrevLevel"), -1);
    if (element.Attribute("storyFinished") != null)
      levelInfo.endlessInfo.storyFinishedRequired = (bool)element.Attribute("storyFinished");
    if (element.Attribute("flowControl") != null)
      levelInfo.FlowControl = element.Attribute("flowControl").Value;
    if (element.Attribute("addObject") != null)
      levelInfo.AdditionalComponent = element.Attribute("addObject").Value;
    // raceToKill maps to RaceToKillCount, timed to TimedLimited, and any other value to Standard;
    // with no attribute Mode keeps its default.
    if (element.Attribute("mode") != null)
    {
      string a = element.Attribute("mode").Value;
      if (!(a == "raceToKill"))
      {
        if (!(a == "timed"))
        {
          if (!(a == "standard"))
            levelInfo.Mode = EndlessControl.EndlessMode.Standard;
          else
            levelInfo.Mode = EndlessControl.EndlessMode.Standard;
        }
        else
          levelInfo.Mode = EndlessControl.EndlessMode.TimedLimited;
      }
      else
        levelInfo.Mode = EndlessControl.EndlessMode.RaceToKillCount;
    }
    // Only the exact value realTime turns on real-time timing; ingameTime and unknown values leave
    // it off.
    if (element.Attribute("timeMode") != null)
    {
      string a = element.Attribute("timeMode").Value;
      if (!(a == "ingameTime"))
      {
        if (!(a == "realTime"))
          levelInfo.IsRealTimed = false;
        else
          levelInfo.IsRealTimed = true;
      }
      else
        levelInfo.IsRealTimed = false;
    }
    levelInfo.Tags = element.Value.T(Array.Empty<string>()).Split(',');
    // Endless IDs start at 1337 and rise by one per endless level loaded, so the first is 1337 and
    // the second 1338, separate from the position-based story IDs.
    levelInfo.ID = 1337 + LevelSetup.endlessCounter;
    LevelSetup.endlessCounter++;
    // An explicit id attribute is recorded in LevelIDs, paired with the level's display name; it
    // does not change levelInfo.ID.
    if (element.Attribute("id") != null)
    {
      LevelSetup.LevelID item = default(LevelSetup.LevelID);
      item.ID = int.Parse(element.Attribute("id").Value);
      item.LevelSHName = levelInfo.UniqueSHName;
      LevelSetup.LevelIDs.Add(item);
    }
    LevelSetup.EndlessLevels.Add(levelInfo);
  }

  /// <summary>
  /// Searches endless levels only. The first pass matches scene name plus the suffix from
  /// GetAdditionalObjectOnLevel, so scene "E1" with suffix "X" matches "E1X"; the second pass
  /// matches the bare scene name. If nothing matches, a new LevelInfo carrying only the scene name
  /// is returned, never null.
  /// </summary>
  public static LevelInfo GetEndlessLevelInfoBySceneFileName(string levelName)
  {
    for (int i = 0; i < LevelSetup.EndlessLevels.Count; i++)
    {
      if (LevelSetup.EndlessLevels[i].SceneFileName + LevelSetup.EndlessLevels[i].GetAdditionalObjectOnLevel() == levelName)
        return LevelSetup.EndlessLevels[i];
    }
    for (int j = 0; j < LevelSetup.EndlessLevels.Count; j++)
    {
      if (LevelSetup.EndlessLevels[j].SceneFileName == levelName)
        return LevelSetup.EndlessLevels[j];
    }
    return new LevelInfo
    {
      SceneFileName = levelName
    };
  }

  /// <summary>
  /// Tries four passes in order: story then endless by scene name plus suffix, then story then
  /// endless by bare scene name. The combined key therefore wins over a bare-name match in either
  /// list. On no match it returns a new LevelInfo with the given defID, which callers compare
  /// against -1 to detect a miss.
  /// </summary>
  public static LevelInfo GetLevelInfoBySceneFileName(string levelName, int defID = -1)
  {
    for (int i = 0; i < LevelSetup.Levels.Count; i++)
    {
      if (LevelSetup.Levels[i].SceneFileName + LevelSetup.Levels[i].GetAdditionalObjectOnLevel() == levelName)
        return LevelSetup.Levels[i];
    }
    for (int j = 0; j < LevelSetup.EndlessLevels.Count; j++)
    {
      if (LevelSetup.EndlessLevels[j].SceneFileName + LevelSetup.EndlessLevels[j].GetAdditionalObjectOnLevel() == levelName)
        return LevelSetup.EndlessLevels[j];
    }
    for (int k = 0; k < LevelSetup.Levels.Count; k++)
    {
      if (LevelSetup.Levels[k].SceneFileName == levelName)
        return LevelSetup.Levels[k];
    }
    for (int l = 0; l < LevelSetup.EndlessLevels.Count; l++)
    {
      if (LevelSetup.EndlessLevels[l].SceneFileName == levelName)
        return LevelSetup.EndlessLevels[l];
    }
    return new LevelInfo
    {
      SceneFileName = levelName,
      ID = defID
    };
  }

  /// <summary>
  /// Matches either the raw key or its localized text against UniqueSHName, story levels first. On
  /// no match it returns a new LevelInfo holding only that name.
  /// </summary>
  public static LevelInfo GetLevelInfoByUniqueSHName(string levelName)
  {
    string localized = LocalizationManager.Instance.GetLocalized(levelName, Array.Empty<string>());
    for (int i = 0; i < LevelSetup.Levels.Count; i++)
    {
      if (LevelSetup.Levels[i].UniqueSHName == levelName || LevelSetup.Levels[i].UniqueSHName == localized)
        return LevelSetup.Levels[i];
    }
    for (int j = 0; j < LevelSetup.EndlessLevels.Count; j++)
    {
      if (LevelSetup.EndlessLevels[j].UniqueSHName == levelName || LevelSetup.EndlessLevels[j].UniqueSHName == localized)
        return LevelSetup.EndlessLevels[j];
    }
    return new LevelInfo
    {
      UniqueSHName = levelName
    };
  }

  /// <summary>
  /// Story levels are searched before endless ones; with no match the result names the currently
  /// loaded scene and has ID 0.
  /// </summary>
  public static LevelInfo GetLevelInfoByID(int id)
  {
    for (int i = 0; i < LevelSetup.Levels.Count; i++)
    {
      if (LevelSetup.Levels[i].ID == id)
        return LevelSetup.Levels[i];
    }
    for (int j = 0; j < LevelSetup.EndlessLevels.Count; j++)
    {
      if (LevelSetup.EndlessLevels[j].ID == id)
        return LevelSetup.EndlessLevels[j];
    }
    return new LevelInfo
    {
      SceneFileName = Application.loadedLevelName,
      ID = 0
    };
  }

  /// <summary>
  /// Two passes: first all endless elements are added, then each level loads its kill info and
  /// resolves requiredLevelName, so references between endless levels work regardless of file
  /// order.
  /// </summary>
  private static void LoadEndlessLevels(XDocument data)
  {
    foreach (XElement element in from e in data.Descendants("Endless").Descendants("Level")
                                 select e)
    {
      LevelSetup.AddEndlessLevelInfo(element);
    }
    foreach (LevelInfo levelInfo in LevelSetup.EndlessLevels)
    {
      levelInfo.LoadLevelKillInfo();
      if (levelInfo.endlessInfo.requiredLevelName != null)
        levelInfo.endlessInfo.requiredLevelScore = LevelSetup.GetEndlessLevelInfoBySceneFileName(levelInfo.endlessInfo.requiredLevelName);
    }
  }

  /// <summary>
  /// Appends to eventLog with a timestamp prefix; the log only grows.
  /// </summary>
  public static void RegisterEvent(string eventDescription)
  {
    LevelSetup.eventLog.Add(LevelSetup.GetCurrentTimestamp() + eventDescription);
  }

  /// <summary>
  /// Produces a prefix such as "mar 07 14:05:09: ": lowercase invariant month abbreviation,
  /// two-digit day, 24-hour time, then a colon and space.
  /// </summary>
  public static string GetCurrentTimestamp()
  {
    StringBuilder stringBuilder = new StringBuilder();
    stringBuilder.Append(DateTime.Now.ToString("MMM", CultureInfo.InvariantCulture).ToLower());
    stringBuilder.Append(" ");
    stringBuilder.Append(DateTime.Now.Day.ToString("D2"));
    stringBuilder.Append(" ");
    stringBuilder.Append(string.Concat(new string[]
    {
      DateTime.Now.Hour.ToString("D2"),
      ":",
      DateTime.Now.Minute.ToString("D2"),
      ":",
      DateTime.Now.Second.ToString("D2")
    }));
    stringBuilder.Append(": ");
    return stringBuilder.ToString();
  }

  /// <summary>
  /// Loads story and endless levels only while a list holds fewer than two entries. The GameData
  /// XML is parsed once and cached in gameDataXml for later calls.
  /// </summary>
  public static void PrepereLevels()
  {
    if (LevelSetup.Levels.Count >= 2 && LevelSetup.EndlessLevels.Count >= 2)
      return;
    if (LevelSetup.gameDataXml == null)
      LevelSetup.gameDataXml = XDocument.Parse(Resources.Load<TextAsset>("GameData").text);
    if (LevelSetup.Levels.Count < 2)
      LevelSetup.LoadStoryLevels(LevelSetup.gameDataXml);
    if (LevelSetup.EndlessLevels.Count < 2)
      LevelSetup.LoadEndlessLevels(LevelSetup.gameDataXml);
  }

  /// <summary>
  /// Builds AllMods once. Each Mod element's boolName is matched to a public bool field of
  /// GameplayModifiers by reflection; with no matching field, Mod stays null.
  /// </summary>
  private static void PrepareMods()
  {
    if (LevelSetup.gameDataXml == null)
      LevelSetup.gameDataXml = XDocument.Parse(Resources.Load<TextAsset>("GameData").text);
    if (GameplayModifiers.AllMods.Count > 0)
      return;
    IEnumerable<XElement> enumerable = from e in LevelSetup.gameDataXml.Descendants("Mods").Descendants("Mod")
                                       select e;
    IList<XElement> modsList = enumerable as IList<XElement> ?? enumerable.ToList<XElement>();
    for (int i = 0; i < modsList.Count<XElement>(); i++)
    {
      ModInfo modInfo = new ModInfo();
      FieldInfo[] fields = typeof(GameplayModifiers).GetFields();
      modInfo.Mod = fields.ToList<FieldInfo>().Find((FieldInfo field) => field.FieldType == typeof(bool) && field.Name == modsList[i].Attribute("boolName").Value);
      modInfo.ID = int.Parse(modsList[i].Attribute("id").Value);
      GameplayModifiers.AllMods.Add(modInfo);
    }
  }

  /// <summary>
  /// Builds AllChallenges once and then sets challengesPrepared. Mod IDs are resolved against
  /// AllMods, so PrepareMods must run first; an unknown ID adds null to ModFields.
  /// </summary>
  private static void PrepareChallenges()
  {
    if (LevelSetup.gameDataXml == null)
      LevelSetup.gameDataXml = XDocument.Parse(Resources.Load<TextAsset>("GameData").text);
    if (GameplayModifiers.AllChallenges.Count > 0)
      return;
    IEnumerable<XElement> enumerable = from e in LevelSetup.gameDataXml.Descendants("Challenges").Descendants("challenge")
                                       select e;
    IList<XElement> list = enumerable as IList<XElement> ?? enumerable.ToList<XElement>();
    for (int i = 0; i < list.Count<XElement>(); i++)
    {
      ChallengeInfo challengeInfo = new ChallengeInfo();
      challengeInfo.Name = list[i].Attribute("name").Value;
      challengeInfo.ID = int.Parse(list[i].Attribute("id").Value);
      if (list[i].Attribute("grandPrize") != null)
        challengeInfo.GrandPrize = list[i].Attribute("grandPrize").Value;
      if (list[i].Attribute("unlockRequirement") != null)
        challengeInfo.UnlockRequirement = int.Parse(list[i].Attribute("unlockRequirement").Value);
      // The mods attribute is required and must hold comma-separated integers, e.g. "1,4".
      string[] modIds = list[i].Attribute("mods").Value.Split(',');
      for (int j = 0; j < modIds.Length; j++)
      {
        string modIdText = modIds[j];
        int modId = int.Parse(modIdText);
        ModInfo modInfo = GameplayModifiers.AllMods.Find((ModInfo m) => m.ID == modId);
        challengeInfo.ModFields.Add(modInfo);
      }
      // The PUMPKIN challenge is kept only while SettingsInit.IsHalloween is set; every other
      // challenge is always added.
      if (SettingsInit.IsHalloween || !(challengeInfo.Name == "PUMPKIN"))
        GameplayModifiers.AllChallenges.Add(challengeInfo);
    }
    LevelSetup.challengesPrepared = true;
  }

  /// <summary>
  /// Writes the current challenge's progress as JSON under "challengeProgressInfo" plus its ID
  /// (challenge 4 uses challengeProgressInfo4) and saves. CurrentChallenge must be set and already
  /// have an entry in ChallengeProgressData, because the dictionary indexer throws on a missing
  /// key.
  /// </summary>
  public static void SerializeCurrentChallengeInfo()
  {
    string value = JsonSerializer.Serialize(GameplayModifiers.ChallengeProgressData[GameplayModifiers.CurrentChallenge.ID]);
    SaveManager.Instance.SetValue("challengeProgressInfo" + GameplayModifiers.CurrentChallenge.ID, value);
    SaveManager.Instance.Save();
  }

  /// <summary>
  /// Loads saved progress for each challenge; an entry already in memory is kept instead of the
  /// saved one. Every progress entry then copies its highest finished level name onto the
  /// ChallengeInfo with the same ID.
  /// </summary>
  public static void RefreshChallengeData()
  {
    foreach (ChallengeInfo info in GameplayModifiers.AllChallenges)
    {
      object value = SaveManager.Instance.GetValue("challengeProgressInfo" + info.ID, null);
      if (value != null)
      {
        ChallengeProgressInfo challengeProgressInfo = JsonSerializer.Deserialize<ChallengeProgressInfo>(value as string);
        if (!GameplayModifiers.ChallengeProgressData.ContainsKey(info.ID))
          GameplayModifiers.ChallengeProgressData.Add(info.ID, challengeProgressInfo);
      }
    }
    if (GameplayModifiers.ChallengeProgressData.Count > 0)
    {
      using (Dictionary<int, ChallengeProgressInfo>.Enumerator enumerator2 = GameplayModifiers.ChallengeProgressData.GetEnumerator())
      {
        while (enumerator2.MoveNext())
        {
          KeyValuePair<int, ChallengeProgressInfo> challengeProgress = enumerator2.Current;
          GameplayModifiers.AllChallenges.Find((ChallengeInfo c) => c.ID == challengeProgress.Key).HighestFinishedLevelName = challengeProgress.Value.HighestFinishedLevelName;
        }
      }
    }
  }

  /// <summary>
  /// Order matters: challenges read AllMods and levels read AllChallenges.
  /// </summary>
  private void Awake()
  {
    if (this.firstFrame)
    {
      this.firstFrame = false;
    }
    LevelSetup.PrepareMods();
    LevelSetup.PrepareChallenges();
    LevelSetup.PrepereLevels();
    // CurrentLevelInfo is looked up again when it is missing or still an unresolved placeholder
    // with ID -1. An existing entry's suffix is kept so that a scene loaded with extra components
    // finds its combined-key entry.
    if (LevelSetup.CurrentLevelInfo == null || LevelSetup.CurrentLevelInfo.ID == -1)
    {
      if (LevelSetup.CurrentLevelInfo != null)
        LevelSetup.CurrentLevelInfo = LevelSetup.GetLevelInfoBySceneFileName(Application.loadedLevelName + LevelSetup.CurrentLevelInfo.GetAdditionalObjectOnLevel(), -1);
      else
        LevelSetup.CurrentLevelInfo = LevelSetup.GetLevelInfoBySceneFileName(Application.loadedLevelName, -1);
    }
    if (LevelSetup.GetCurrentLevelInfo().GetAdditionalObjectOnLevel().StartsWith("rpl:") || LevelSetup.GetCurrentLevelInfo().GetAdditionalObjectOnLevel() != "")
    {
      // AdditionalComponent is a '|'-separated list, and empty entries are skipped. "rpl:run1"
      // adds a BralarixStarter with replayName "run1"; any other entry is resolved with
      // Type.GetType and added as a component to a new object named Init.
      GameObject gameObject = new GameObject("Init");
      foreach (string text in LevelSetup.GetCurrentLevelInfo().AdditionalComponent.Split('|'))
      {
        if (text.Length != 0)
        {
          if (text.StartsWith("rpl:"))
          {
            BralarixStarter bralarixStarter = gameObject.AddComponent<BralarixStarter>();
            bralarixStarter.replayName = text.Substring(4);
          }
          else
          {
            Type type = Type.GetType(text);
            gameObject.AddComponent(type);
          }
        }
      }
    }
    // Activates the flow-control child named by the level, but only when no child of the
    // FlowControl-tagged object is already active. With children A and B both inactive and
    // flowControl "B", B is switched on and A stays off. A level that names a flow control
    // requires a tagged object in the scene.
    string flowControlName = LevelSetup.GetCurrentLevelInfo().FlowControl;
    if (!string.IsNullOrEmpty(flowControlName))
    {
      GameObject flowControlObject = GameObject.FindGameObjectWithTag("FlowControl");
      bool anyChildActive = false;
      for (int j = 0; j < flowControlObject.transform.childCount; j++)
      {
        if (flowControlObject.transform.GetChild(j).gameObject.activeSelf)
        {
          anyChildActive = true;
          break;
        }
      }
      if (!anyChildActive && flowControlObject.transform.childCount >= 1)
      {
        for (int k = 0; k < flowControlObject.transform.childCount; k++)
        {
          Transform child = flowControlObject.transform.GetChild(k);
          child.gameObject.SetActive(child.name.Equals(flowControlName));
        }
      }
    }
    // Endless and menu scenes are recognised by the presence of objects named EndlessControl and
    // _SegwayOmni.
    LevelSetup.IsEndless = (GameObject.Find("EndlessControl") != null);
    LevelSetup.IsMenu = (GameObject.Find("_SegwayOmni") != null);
    if (LevelSetup.IsEndless)
    {
      EndlessControl endlessControl = UnityEngine.Object.FindObjectOfType<EndlessControl>();
      // Copies the level's endless mode onto the scene's EndlessControl; any unlisted value falls
      // back to Standard.
      switch (LevelSetup.CurrentLevelInfo.Mode)
      {
        case EndlessControl.EndlessMode.Standard:
        default:
          endlessControl.CurrentMode = EndlessControl.EndlessMode.Standard;
          break;
        case EndlessControl.EndlessMode.TimedLimited:
          endlessControl.CurrentMode = EndlessControl.EndlessMode.TimedLimited;
          break;
        case EndlessControl.EndlessMode.RaceToKillCount:
          endlessControl.CurrentMode = EndlessControl.EndlessMode.RaceToKillCount;
          break;
      }
      endlessControl.isTimedRealTime = LevelSetup.CurrentLevelInfo.IsRealTimed;
    }
  }

  /// <summary>
  /// Sets inCore and turns on the blackness camera when it exists. Unlike Awake, it switches
  /// children whatever is already active, leaving only the child with the matching name active. A
  /// null or empty name changes nothing except inCore.
  /// </summary>
  public void SwitchToFlowControl(string flowControlName)
  {
    LevelSetup.inCore = true;
    string flowControlName2 = flowControlName;
    if (!string.IsNullOrEmpty(flowControlName2))
    {
      GameObject gameObject = GameObject.FindGameObjectWithTag("FlowControl");
      if (gameObject)
      {
        if (CameraManager.Instance && CameraManager.Instance.BlacknessCamera)
          CameraManager.Instance.BlacknessCamera.enabled = true;
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
          Transform child = gameObject.transform.GetChild(i);
          child.gameObject.SetActive(child.name.Equals(flowControlName2));
        }
      }
    }
  }

  /// <summary>
  /// Creates a DefaultLevelFlowControl from the prefab when the scene has no LevelFlowControl,
  /// records the attempt for analytics and starts the two timers that UnlockNextLevel later
  /// subtracts from.
  /// </summary>
  private void Start()
  {
    Cutinator.Reset();
    if (UnityEngine.Object.FindObjectOfType<LevelFlowControl>() == null && this.DefaultLevelFlowControlPrefab != null)
    {
      UnityEngine.Object.Instantiate<GameObject>(this.DefaultLevelFlowControlPrefab).name = "DefaultLevelFlowControl";
    }
    if (LevelSetup.CurrentLevelInfo != null)
      AnalProbe.CurrentPlaythrough.LevelName = Application.loadedLevelName + "_" + LevelSetup.CurrentLevelInfo.GetAdditionalObjectOnLevel();
    else
      AnalProbe.CurrentPlaythrough.LevelName = Application.loadedLevelName;
    AnalProbe.CurrentPlaythrough.AttemptNumber = LevelSetup.CurrentLevelPlayCount;
    LevelSetup.RealTimeStartTime = Time.realtimeSinceStartup;
    LevelSetup.GameTimeStartTime = Time.time;
  }

  /// <summary>
  /// Counts down only on frames shorter than 0.1 seconds of unscaled time, so slow loading frames
  /// don't count. With loadingCounter starting at 10, the twelfth such frame finds it at -1 and
  /// calls ScriptsHaveLoaded once.
  /// </summary>
  private void Update()
  {
    if (!this.ScriptsLoaded && Time.unscaledDeltaTime < 0.1f)
    {
      if (this.loadingCounter < 0)
      {
        this.ScriptsLoaded = true;
        this.ScriptsHaveLoaded();
        return;
      }
      this.loadingCounter--;
    }
  }

  /// <summary>
  /// While the Pumpkins modifier is on, MUSIC_8 replaces the level's music and the halloween flag
  /// is written to the save. CurrentLevelInfo must be set by this point.
  /// </summary>
  private void ScriptsHaveLoaded()
  {
    if (LevelSetup.CurrentLevelInfo.LevelMusic != "")
    {
      if (GameplayModifiers.CURRENT.Pumpkins)
      {
        SaveManager.Instance.SetValue("halloween", true);
        AudioManager.Instance.PlayLoopedClip(AudioManager.AudioClips["MUSIC_8"], 1f, AudioManager.Instance.mixerMusic);
      }
      else
      {
        AudioManager.Instance.PlayLoopedClip(AudioManager.AudioClips[LevelSetup.CurrentLevelInfo.LevelMusic], 1f, AudioManager.Instance.mixerMusic);
      }
    }
    LevelSetup.RegisterEvent("scenario " + Application.loadedLevelName + " loaded");
    // Removes the object playing the loading sound once the level is ready.
    UnityEngine.Object.Destroy(GameObject.Find("audio: LevelLoadingSound"));
  }

  /// <summary>
  /// CurrentLevelInfo is set before loading so that the next scene's Awake finds a resolved entry.
  /// </summary>
  public static void LoadNextLevelInternal()
  {
    LevelSetup.CurrentLevelInfo = LevelSetup.GetNextLevelInfo();
    LevelSetup.LoadLevel(LevelSetup.CurrentLevelInfo.SceneFileName);
  }

  /// <summary>
  /// Matches scene name plus suffix. Like the other index lookups, it returns 0 both for a miss and
  /// for the first story level.
  /// </summary>
  public static int GetLevelIndexByLevelName(string levelName)
  {
    for (int i = 0; i < LevelSetup.Levels.Count; i++)
    {
      if (LevelSetup.Levels[i].SceneFileName + LevelSetup.Levels[i].GetAdditionalObjectOnLevel() == levelName)
        return i;
    }
    return 0;
  }

  public static int GetLevelIndexByName(string name)
  {
    for (int i = 0; i < LevelSetup.Levels.Count; i++)
    {
      if (LevelSetup.Levels[i].UniqueSHName == name)
        return i;
    }
    return 0;
  }

  public static int GetLevelIndexByID(int id)
  {
    for (int i = 0; i < LevelSetup.Levels.Count; i++)
    {
      if (LevelSetup.Levels[i].ID == id)
        return i;
    }
    return 0;
  }

  /// <summary>
  /// Records li as the highest finished level when nothing is saved or li's ID is greater. The
  /// saved text is tried as a display name first, then as a scene name.
  /// </summary>
  public static void SaveIfHighest(LevelInfo li)
  {
    string text = (string)SaveManager.Instance.GetValue("highestfinishedLevel", null);
    if (text == null)
    {
      SaveManager.Instance.SetValue("highestfinishedLevel", li.UniqueSHName);
      return;
    }
    LevelInfo levelInfoByUniqueSHName = LevelSetup.GetLevelInfoByUniqueSHName(text);
    if (levelInfoByUniqueSHName.ID == -1)
      levelInfoByUniqueSHName = LevelSetup.GetLevelInfoBySceneFileName(text, -1);
    if (levelInfoByUniqueSHName.ID < li.ID)
      SaveManager.Instance.SetValue("highestfinishedLevel", li.UniqueSHName);
  }

  /// <summary>
  /// Picks the level to continue from: the first story level with an ID above the saved highest,
  /// e.g. saved ID 4 gives the level with ID 5. With no save, or when no later level exists, it
  /// returns Levels[1], so at least two story levels must be loaded.
  /// </summary>
  public static LevelInfo GetNewLevelInfo()
  {
    string text = (string)SaveManager.Instance.GetValue("highestfinishedLevel", null);
    if (text == null)
      return LevelSetup.Levels[1];
    LevelInfo levelInfoByUniqueSHName = LevelSetup.GetLevelInfoByUniqueSHName(text);
    if (levelInfoByUniqueSHName.ID == -1)
      levelInfoByUniqueSHName = LevelSetup.GetLevelInfoBySceneFileName(text, -1);
    for (int i = 0; i < LevelSetup.Levels.Count; i++)
    {
      LevelInfo levelInfo = LevelSetup.Levels[i];
      if (levelInfo.ID > levelInfoByUniqueSHName.ID)
        return levelInfo;
    }
    return LevelSetup.Levels[1];
  }

  /// <summary>
  /// Takes the story entry after the current one; if the current ID is not found, the index lookup
  /// gives 0 and the result is Levels[1]. During a challenge, intermissions, ignoreInChallenges
  /// levels and levels excluding this challenge are skipped: from index 3 with index 4 an
  /// intermission, the result is index 5. Past the end it wraps to Levels[0].
  /// </summary>
  public static LevelInfo GetNextLevelInfo()
  {
    int nextIndex = LevelSetup.GetLevelIndexByID(LevelSetup.CurrentLevelInfo.ID) + 1;
    if (GameplayModifiers.CurrentChallenge != null)
    {
      while (nextIndex < LevelSetup.Levels.Count)
      {
        LevelInfo levelInfo = LevelSetup.Levels[nextIndex];
        if (!levelInfo.IsIntermission && !levelInfo.IgnoreInChallenges && !levelInfo.ExcludeFromChallenges.Contains(GameplayModifiers.CurrentChallenge.ID))
          break;
        nextIndex++;
      }
    }
    LevelInfo result = LevelSetup.Levels[0];
    if (nextIndex >= LevelSetup.Levels.Count)
      result = LevelSetup.Levels[0];
    else
      result = LevelSetup.Levels[nextIndex];
    return result;
  }

  public static LevelInfo GetCurrentLevelInfo()
  {
    return LevelSetup.CurrentLevelInfo;
  }

  public static void RestartLevelInternal()
  {
    LevelSetup.LoadLevel(Application.loadedLevelName);
  }

  /// <summary>
  /// Resets the play and kill counters and freezes time with time scale 0; Open sets the time scale
  /// back to 1 when the load starts.
  /// </summary>
  public static void LoadNextLevel(bool withFadeOut = true)
  {
    LevelSetup.CurrentLevelPlayCount = 0;
    LevelSetup.CurrentGameKills = 0;
    if (TimeControl.Instance != null)
    {
      TimeControl.Instance.enabled = false;
    }
    Time.timeScale = 0f;
    LevelSetup.LoadNextLevelInternal();
  }

  /// <summary>
  /// Stops replay recording and plays the hotswitch effect in reverse at four times speed. At 0.1
  /// seconds the hotswitch app is launched and filled; at 0.4 seconds the restart view is added,
  /// or, when the level names an onRestart level, that level is launched instead.
  /// </summary>
  public static void RestartLevel()
  {
    SHReplays.SHReplaysManager.Instance.StopRecording(true);
    LevelSetup.CurrentLevelPlayCount++;
    LevelSetup.CurrentGameKills = 0;
    SHGUI.current.TurnBackgroundOn(false);
    TextManager.THIS.Clear();
    TextManager.THIS.AllowTextDisplay = false;
    CameraEffectsManager.Instance["HotswitchRealtime"].TimeScale = 4f;
    CameraEffectsManager.Instance["HotswitchRealtime"].Play(Utilities.CameraEffects.PlayMode.Reversed);
    DelayedInvokeMarshal.Instance.Enqueue(delegate ()
    {
      AudioManager.Instance.PlayClip(AudioManager.AudioClips["NextLevelClick"], null, 0.2f, AudioManager.Instance.mixerInterfaceSFX, 128, true, false, false);
      CyberspaceFlowControl.PrepareForAsciiOverlay();
      AppHotswitch appHotswitch = SHGUI.current.LaunchAppByName("AppHotswitch") as AppHotswitch;
      PlayerActions.duration = 3f;
      appHotswitch.IsFilling = true;
    }, 0.1f, true);
    DelayedInvokeMarshal.Instance.Enqueue(delegate ()
    {
      if (string.IsNullOrEmpty(LevelSetup.CurrentLevelInfo.LevelOnRestart))
      {
        APPrestartlevel view = new APPrestartlevel
        {
          overrideFadeInSpeed = new float?(float.MaxValue)
        };
        SHGUI.current.AddViewOnTop(view);
        return;
      }
      SHGUI.current.AddViewOnTop(new APPlaunchlevel(LevelSetup.GetLevelInfoBySceneFileName(LevelSetup.CurrentLevelInfo.LevelOnRestart, -1), ""));
    }, 0.4f, true);
  }

  public static void LevelResetPlaycount()
  {
    LevelSetup.CurrentLevelPlayCount = 0;
  }

  /// <summary>
  /// CurrentLevelInfo must be set. The menu and intermissions are not stored as the last played
  /// level; in that case the level passed in, if any, is stored instead. The PersistentData object
  /// carries the previous scene name into the next scene and is destroyed in OnLevelWasLoaded.
  /// </summary>
  public static void PrepareForLoadingLevel(LevelInfo l = null)
  {
    if (LevelSetup.CurrentLevelInfo.SceneFileName != "SHMenu" && !LevelSetup.CurrentLevelInfo.IsIntermission)
      SaveManager.Instance.SaveData["lastPlayedLevel"] = LevelSetup.CurrentLevelInfo;
    else if (l != null)
      SaveManager.Instance.SaveData["lastPlayedLevel"] = l;
    SaveManager.Instance.Save();
    LevelSetup.CurrentGameKills = 0;
    TimeControl.TerminateAllTimeShifters();
    EnemyManager.ResetInstance();
    TutorialManager.CURRENT.ResetKnowledge();
    GameObject gameObject = GameObject.Find("PersistentData");
    if (gameObject == null)
      gameObject = new GameObject("PersistentData", new Type[]
      {
        typeof(CrossLevelData)
      });
    gameObject.GetComponent<CrossLevelData>().PrevoiusLevel = Application.loadedLevelName;
    UnityEngine.Object.DontDestroyOnLoad(gameObject);
  }

  /// <summary>
  /// Loads asynchronously through the Open coroutine when a LevelSetup exists, otherwise with a
  /// blocking LoadScene.
  /// </summary>
  public static void LoadLevel(string sceneName)
  {
    if (LevelSetup.Instance != null)
      LevelSetup.Instance.StartCoroutine(LevelSetup.Instance.Open(sceneName));
    else
      SceneManager.LoadScene(sceneName);
  }

  /// <summary>
  /// Sets CurrentLevelInfo only and does not change scenes; an unknown ID yields the loaded scene's
  /// placeholder with ID 0.
  /// </summary>
  public static void LoadLevel(int id)
  {
    LevelSetup.CurrentLevelInfo = LevelSetup.GetLevelInfoByID(id);
  }

  /// <summary>
  /// Clears per-load state and reloads configuration, and in the editor also the save data. Outside
  /// challenges, entering a level marks the story level one ID below as finished: entering ID 6
  /// passes ID 5 to SaveIfHighest. A placeholder with ID -1 looks for ID -2 and finds nothing.
  /// </summary>
  private void OnLevelWasLoaded(int level)
  {
    CrossLevelData crossLevelData = UnityEngine.Object.FindObjectOfType<CrossLevelData>();
    if (crossLevelData != null)
      UnityEngine.Object.Destroy(crossLevelData.gameObject);
    if (GameObject.Find("audio: LevelLoadingSecondSound") != null)
      AudioManager.Instance.FadeoutAndDestroy(GameObject.Find("audio: LevelLoadingSecondSound"), 1f);
    APPlaunchlevel.IsLoadingAlreadyInProgress = false;
    if (Application.isEditor)
    {
      SaveManager.Instance.Load();
    }
    ConfigurationManager.Instance.Load();
    LevelSetup.LoadingLevelOperation = null;
    Scene activeScene = SceneManager.GetActiveScene();
    LevelInfo levelInfo = LevelSetup.GetLevelInfoBySceneFileName(activeScene.name, -1);
    if (levelInfo != null && GameplayModifiers.CurrentChallenge == null)
    {
      for (int i = 0; i < LevelSetup.Levels.Count; i++)
      {
        LevelInfo li = LevelSetup.Levels[i];
        if (li.ID == levelInfo.ID - 1)
        {
          LevelSetup.SaveIfHighest(li);
          break;
        }
      }
    }
  }

  /// <summary>
  /// Steps back one story level and wraps from the first to the last.
  /// </summary>
  public static void GetPreviousLevel()
  {
    int index = LevelSetup.GetLevelIndexByID(LevelSetup.CurrentLevelInfo.ID) - 1;
    LevelSetup.CurrentLevelInfo = LevelSetup.Levels[index < 0 ? LevelSetup.Levels.Count - 1 : index];
    LevelSetup.LoadLevel(LevelSetup.CurrentLevelInfo.SceneFileName);
  }

  /// <summary>
  /// Does nothing on the last story level. In a challenge it updates and saves only the challenge's
  /// own progress and returns early, so story progress is untouched.
  /// </summary>
  public static void UnlockNextLevel()
  {
    int nextIndex = LevelSetup.GetLevelIndexByID(LevelSetup.CurrentLevelInfo.ID) + 1;
    if (nextIndex > LevelSetup.Levels.Count - 1)
      return;
    if (GameplayModifiers.CurrentChallenge != null)
    {
      // With no progress yet, the lookup uses "nope"; GetLevelIndexByID returns 0 for any ID it
      // cannot find among story levels.
      string text = "nope";
      if (GameplayModifiers.ChallengeProgressData.ContainsKey(GameplayModifiers.CurrentChallenge.ID))
        text = GameplayModifiers.ChallengeProgressData[GameplayModifiers.CurrentChallenge.ID].HighestFinishedLevelName;
      LevelInfo nextLevelInfo = LevelSetup.GetNextLevelInfo();
      int index = LevelSetup.GetLevelIndexByID(LevelSetup.GetLevelInfoByUniqueSHName(text).ID);
      // An ID is compared with an index; this works because LoadStoryLevels gives story levels IDs
      // equal to their positions.
      if (nextLevelInfo.ID > index)
      {
        if (GameplayModifiers.ChallengeProgressData.ContainsKey(GameplayModifiers.CurrentChallenge.ID))
        {
          GameplayModifiers.ChallengeProgressData[GameplayModifiers.CurrentChallenge.ID].HighestFinishedLevelName = LevelSetup.CurrentLevelInfo.UniqueSHName;
        }
        else
        {
          GameplayModifiers.ChallengeProgressData.Add(GameplayModifiers.CurrentChallenge.ID, new ChallengeProgressInfo(LevelSetup.CurrentLevelInfo.UniqueSHName, false));
        }
      }
      LevelSetup.SerializeCurrentChallengeInfo();
      return;
    }
    // Increments the per-level play count stored under scene name plus suffix plus "PlayCount",
    // e.g. "L3PlayCount" goes from 2 to 3.
    SaveManager.Instance.SaveData[LevelSetup.CurrentLevelInfo.SceneFileName + LevelSetup.CurrentLevelInfo.GetAdditionalObjectOnLevel() + "PlayCount"] = (int)SaveManager.Instance.GetValue(LevelSetup.CurrentLevelInfo.SceneFileName + LevelSetup.CurrentLevelInfo.GetAdditionalObjectOnLevel() + "PlayCount", 0) + 1;
    int comparedNextIndex = nextIndex;
    int highestFinishedId = 0;
    LevelInfo levelInfoByUniqueSHName = LevelSetup.GetLevelInfoByUniqueSHName((string)SaveManager.Instance.GetValue("highestfinishedLevel", ""));
    if (levelInfoByUniqueSHName != null)
      highestFinishedId = levelInfoByUniqueSHName.ID;
    SaveManager.Instance.SetValue("WasPlayedBefore", true);
    // Next index against saved highest ID: with saved ID 2 and current index 3, 4 > 2, so the
    // current level becomes the highest finished.
    if (comparedNextIndex > highestFinishedId)
      SaveManager.Instance.SaveData["highestfinishedLevel"] = LevelSetup.Levels[LevelSetup.GetLevelIndexByID(LevelSetup.CurrentLevelInfo.ID)].UniqueSHName;
    SaveManager.Instance.Save();
    // Analytics record the player's position and facing, both attempt durations measured from
    // Start, and whether the level was already finished before.
    if (MainDebug.AnalyticsActive)
    {
      AnalProbe.CurrentPlaythrough.X = PlayerActions.CURRENT.transform.position.x;
      AnalProbe.CurrentPlaythrough.Y = PlayerActions.CURRENT.transform.position.y;
      AnalProbe.CurrentPlaythrough.Z = PlayerActions.CURRENT.transform.position.z;
      AnalProbe.CurrentPlaythrough.FacingRotation = Vector3.Angle(PlayerActions.CURRENT.transform.forward, Vector3.forward);
      AnalProbe.CurrentPlaythrough.AttemptGametime = Time.time - LevelSetup.GameTimeStartTime;
      AnalProbe.CurrentPlaythrough.AttemptRealtime = Time.realtimeSinceStartup - LevelSetup.RealTimeStartTime;
      AnalProbe.CurrentPlaythrough.AttemptSuccessful = true;
      AnalProbe.CurrentPlaythrough.FinishedBefore = (comparedNextIndex <= highestFinishedId);
      AnalProbe.PushProbeAsync(AnalProbe.CurrentPlaythrough);
    }
  }

  /// <summary>
  /// Uses &gt;=, so finishing the already highest level writes the same name again; unlike
  /// UnlockNextLevel, it does not count plays or send analytics.
  /// </summary>
  public static void UnlockCurrentLevel()
  {
    int levelIndexByID = LevelSetup.GetLevelIndexByID(LevelSetup.CurrentLevelInfo.ID);
    int highestFinishedId = 0;
    LevelInfo levelInfoByUniqueSHName = LevelSetup.GetLevelInfoByUniqueSHName((string)SaveManager.Instance.GetValue("highestfinishedLevel", ""));
    if (levelInfoByUniqueSHName != null)
      highestFinishedId = levelInfoByUniqueSHName.ID;
    SaveManager.Instance.SetValue("WasPlayedBefore", true);
    if (levelIndexByID >= highestFinishedId)
      SaveManager.Instance.SaveData["highestfinishedLevel"] = LevelSetup.Levels[levelIndexByID].UniqueSHName;
    SaveManager.Instance.Save();
  }

  /// <summary>
  /// Loads the scene with the blocking LoadScene call.
  /// </summary>
  public static void StartAsyncLevelLoad(string LevelName)
  {
    SceneManager.LoadScene(LevelName);
  }

  /// <summary>
  /// Restores normal time before loading and keeps the operation in LoadingLevelOperation, which
  /// OnLevelWasLoaded clears. Each pass logs progress as a whole percentage, e.g. 0.9 logs
  /// "Loading: 90%".
  /// </summary>
  public IEnumerator Open(string LevelName)
  {
    Time.timeScale = 1f;
    TimeControl.forcedTimeScale = 1f;
    LevelSetup.LoadingLevelOperation = SceneManager.LoadSceneAsync(LevelName);
    while (true)
    {
      LevelSetup.LoadingLevelOperation.allowSceneActivation = true;
      Debug.Log("Loading: " + (LevelSetup.LoadingLevelOperation.progress * 100f).ToString("F0") + "%");
      yield return LevelSetup.LoadingLevelOperation;
    }
  }

  /// <summary>
  /// Pairs an endless level's explicit id attribute with its display name; filled only by
  /// AddEndlessLevelInfo.
  /// </summary>
  public static List<LevelSetup.LevelID> LevelIDs = new List<LevelSetup.LevelID>();

  /// <summary>
  /// Instantiated in Start when the scene has no LevelFlowControl.
  /// </summary>
  public GameObject DefaultLevelFlowControlPrefab;

  public static bool endllessEnded = false;

  public static bool challengesPrepared = false;

  /// <summary>
  /// Story levels in file order, where each index equals the level's ID.
  /// </summary>
  public static List<LevelInfo> Levels = new List<LevelInfo>();

  public static List<LevelInfo> EndlessLevels = new List<LevelInfo>();

  /// <summary>
  /// Reset by LoadNextLevel and LevelResetPlaycount, incremented by RestartLevel, and reported as
  /// the analytics attempt number.
  /// </summary>
  public static int CurrentLevelPlayCount = 0;

  public static int CurrentGameKills = 0;

  /// <summary>
  /// Set in Start; UnlockNextLevel subtracts it to get the attempt's real-time duration.
  /// </summary>
  public static float RealTimeStartTime = 0f;

  public static float GameTimeStartTime = 0f;

  public static List<string> eventLog = new List<string>();

  /// <summary>
  /// Level being played; null until Awake resolves it, and an ID of -1 marks an unresolved
  /// placeholder.
  /// </summary>
  public static LevelInfo CurrentLevelInfo = null;

  private static LevelSetup instance;

  public static bool inCore;

  public bool ScriptsLoaded;

  public static bool newEndlessUnlocked = false;

  /// <summary>
  /// Parsed GameData document, shared by PrepareMods, PrepareChallenges and PrepereLevels so the
  /// resource is parsed once.
  /// </summary>
  private static XDocument gameDataXml = null;

  /// <summary>
  /// Counts endless levels added so far; it offsets each endless level's ID.
  /// </summary>
  private static int endlessCounter = 0;

  private bool firstFrame = true;

  /// <summary>
  /// Counts down in Update on quick frames before ScriptsHaveLoaded runs.
  /// </summary>
  private int loadingCounter = 10;

  /// <summary>
  /// Scene load started by Open; null when no load is in progress.
  /// </summary>
  public static AsyncOperation LoadingLevelOperation = null;

  /// <summary>
  /// Explicit ID from an endless level's id attribute, together with that level's display name.
  /// </summary>
  public struct LevelID
  {
    public int ID;

    public string LevelSHName;
  }
}
