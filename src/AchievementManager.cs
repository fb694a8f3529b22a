/*
 * Drives the achievement classes. Awake publishes the instance, and Start picks up the stat
 * components on this object, builds the shared list of Achievement subclasses once, and parks
 * already-completed ones in completedCAchievement. Every UpdateRate frames, once the platform is
 * ready, Update ticks the pending achievements, parks any that are newly completed and updates
 * SystemAchievementManager. Both lists are static, so they outlive this component across scene
 * loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using System.Reflection;

[Serializable]
public class AchievementManager : MonoBehaviour
{
    /// <summary>
    /// Frames between polls. It must be at least 1: with 0 the first decrement yields -1, and
    /// frameCount then never equals zero.
    /// </summary>
    public int UpdateRate = 5;

    static AchievementManager instance;
    public static AchievementManager Instance
    {
        get { return instance; }
    }

    int frameCount;

    void Awake()
    {
        // Set in Awake so that the achievement constructors run from Start can reach the stats
        // through AchievementManager.Instance.
        instance = this;
    }

    // Setting up
    [HideInInspector]
    public LevelData LevelData;

    [HideInInspector]
    public GameAchievement GameAchievement;


    ///Weapon
    [HideInInspector]
    public WeaponAchievement WeaponAchievement;
    [HideInInspector]
    public KatanaAchievement KatanaAchievement;
    [HideInInspector]
    public PistolAchievement PistolAchievement;
    [HideInInspector]
    public ShotgunAchievement ShotgunAchievement;
    [HideInInspector]
    public RifleAchievement RifleAchievement;
    [HideInInspector]
    public MeleeAchievement MeleeAchievement;

    const string achievementFolder = "Achievement";
    const string globalPath = achievementFolder + "/AchievementBT";
    const string levelPath = achievementFolder + "/LevelAchievementBT";

    /// <summary>
    /// New Achivements implementation
    /// </summary>
    public static List<Achievement> GlobalAchievementC;
    public bool ClassAchievementInitialized;
    static List<Achievement> completedCAchievement;

    // Use this for initialization
    void Start()
    {


        GameAchievement = GetComponent<GameAchievement>();
        LevelData = GetComponent<LevelData>();

        frameCount = UpdateRate;

        // Find weapon achievement class
        foreach (var a in GetComponents<WeaponAchievement>())
        {
            // Types are matched exactly, so each field takes the component of that precise class.
            // Unlisted types are ignored, and a later duplicate overwrites an earlier one.
            if (a.GetType() == typeof(WeaponAchievement))
                WeaponAchievement = a;
            else
            {
                if (a.GetType() == typeof(KatanaAchievement))
                    KatanaAchievement = a as KatanaAchievement;
                else if (a.GetType() == typeof(PistolAchievement))
                    PistolAchievement = a as PistolAchievement;
                else if (a.GetType() == typeof(ShotgunAchievement))
                    ShotgunAchievement = a as ShotgunAchievement;
                else if (a.GetType() == typeof(RifleAchievement))
                    RifleAchievement = a as RifleAchievement;
                else if (a.GetType() == typeof(MeleeAchievement))
                    MeleeAchievement = a as MeleeAchievement;
            }
        }

        // Expects that a component of exactly WeaponAchievement was found above.
        WeaponAchievement.Initialize();

        // Because the list is static, it is built once per app domain. It must follow the field
        // assignments, since several constructors read weapon stats through GameStats.
        if (GlobalAchievementC == null)
            GetClassAchivements();


        if (completedCAchievement == null)
            completedCAchievement = new List<Achievement>();

        // IsCompleted reads platform state, so pruning waits until the platform is ready. Until
        // then, Update's later checks do the pruning.
        if (SystemAchievementManager.Instance.SystemReady())
        {
            RemoveCompletedType<Achievement>(GlobalAchievementC, completedCAchievement);
        }


    }
    void Update()
    {

        if (--frameCount == 0)
        {
            if (SystemAchievementManager.Instance.SystemReady() && GlobalAchievementC != null && GlobalAchievementC.Count > 0)
            {
                CheckClassAchivments();
            }

            frameCount = UpdateRate;


            if (SystemAchievementManager.Instance.SystemReady())
            {
                SystemAchievementManager.Instance.Update();
            }
        }
    }

    #region Game Manager Helper Function

    /// <summary>
    /// To make sure, reload the class achievement when restarting or loading checkpoint
    /// </summary>
    public void ReloadClassAchievements()
    {
        RemoveCompletedType<Achievement>(GlobalAchievementC, completedCAchievement);
    }


    /// <summary>
    /// Returns every parked achievement to the polled list. Any that are still completed are parked
    /// again on the next check.
    /// </summary>
    public void FillClassAchievement()
    {
        GlobalAchievementC.AddRange(completedCAchievement);
        completedCAchievement.Clear();
    }
    #endregion

    #region Class Achievement Functions

    /// <summary>
    /// Creates one instance of every class deriving from Achievement in all loaded assemblies,
    /// using its parameterless constructor. Achievement itself is excluded because IsSubclassOf is
    /// false for the same type.
    /// </summary>
    public void GetClassAchivements()
    {
        GlobalAchievementC = new List<Achievement>();
        Type baseClassType = typeof(Achievement);

        foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
        {
            foreach (var t in a.GetTypes())
            {
                if (t.IsClass && t.IsSubclassOf(baseClassType))
                {
                    GlobalAchievementC.Add((Achievement)Activator.CreateInstance(t));
                }
            }
        }

    }

    void RemoveCompletedType<T>(List<T> btList, List<T> toRemoveList, bool level = false)
    {
        var currentLevel = level ? Application.loadedLevelName + "." : "";

        // Collects first and removes afterwards, so the list is not changed while being indexed.
        // Earlier entries still in toRemoveList are simply not found again.
        for (int i = 0; i < btList.Count; i++)
        {
            if ((btList[i] as Achievement).IsCompleted())
            {
                toRemoveList.Add(btList[i]);
            }
        }

        for (int i = 0; i < toRemoveList.Count; i++)
        {
            btList.Remove(toRemoveList[i]);
        }

    }

    public void UpdateClassAchievement()
    {
        if (GlobalAchievementC != null && GlobalAchievementC.Count > 0)
        {
            // Skipped while the active scene is "ConsoleFirst".
            if (SceneManager.GetActiveScene().name != "ConsoleFirst")
            {
                CheckClassAchivments();
            }
        }
    }

    void CheckClassAchivments()
    {
        for (int i = 0; i < GlobalAchievementC.Count; i++)
        {
            var a = GlobalAchievementC[i];

            // Tick runs only for pending achievements, and anything it completes is parked right
            // after the loop.
            if (!a.IsCompleted())
            {
                a.Tick();
            }
        }

        RemoveCompletedType<Achievement>(GlobalAchievementC, completedCAchievement);
    }
    #endregion

    #region Platform Related
    public void ReportPlatformAchievement(string key)
    {
        var achievement = SystemAchievementManager.Instance[key];
        achievement.Report();
    }
    #endregion
}
