// The level scenes: any scene with no builder of its own is built as a level. It holds the terminal (SHGUI),
// LevelSetup, the managers found by type, the player (BuildPlayer) and the "LevelFlowControls" object tagged
// FlowControl with one child per level timeline of the scene (the class <scene>FlowControl[Variant...] with a
// LevelFlowControl beside it, and the cyberspace or hacker-room flow its timeline asks for). A child bears the name
// GameData.xml's flowControl gives it ("LevelFlowControl" and the variant without "Variant", or "Level" and the
// variant's number, as TowerTop3's switches ask); a scene with one timeline has it active, otherwise LevelSetup
// switches one on.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Scenes
{
    static readonly System.Reflection.Assembly Game = typeof(LevelTimeline).Assembly;

    static partial void RegisterLevels()
    {
        SceneManager.FallbackBuilder = BuildLevel;
    }

    public static void BuildLevel(string scene)
    {
        new GameObject("SHGUI").AddComponent<SHGUI>();
        new GameObject("LevelSetup").AddComponent<LevelSetup>();
        var managers = new GameObject("Managers");
        managers.AddComponent<GameplayModifiers>();
        managers.AddComponent<TimeControl>();
        managers.AddComponent<TutorialManager>();
        managers.AddComponent<BriraroAiManager>();
        managers.AddComponent<MainDebug>();
        BuildPlayer(Vector3.zero);
        AddAchievements();
        BuildFight();
        BuildEnemies();
        BuildProps();
        var flowControls = new GameObject("LevelFlowControls") { tag = "FlowControl" };
        string prefix = scene.Replace(' ', '_').Replace("#", "") + "FlowControl";
        BuildReplays();
        Type[] timelines = Game.GetTypes().Where(t => t.Name == prefix || t.Name.StartsWith(prefix + "Variant")).ToArray();
        var names = XDocument.Parse(Resources.Load<TextAsset>("GameData").text).Descendants("Level")
            .Where(e => (string)e.Attribute("scene") == scene).Select(e => (string)e.Attribute("flowControl")).ToList();
        foreach (Type timeline in timelines)
        {
            string variant = timeline.Name.Substring(prefix.Length);
            string plain = "LevelFlowControl" + variant.Replace("Variant", "");
            string level = "LevelFlowControl" + Regex.Replace(variant, @"^Variant_?(\d+)$", "Level$1");
            var child = new GameObject(names.Contains(level) && !names.Contains(plain) ? level : plain);
            child.transform.SetParent(flowControls.transform, false);
            child.SetActive(timelines.Length == 1);
            child.AddComponent<LevelFlowControl>();
            if (prefix.StartsWith("pi")) child.AddComponent<CyberspaceFlowControl>();
            if (prefix.StartsWith("LevelTest77")) child.AddComponent<HackerFlowControl>();
            child.AddComponent(timeline);
        }
        if (prefix.StartsWith("pi")) BuildCyberScene(scene);
    }
}
