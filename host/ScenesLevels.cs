// The level scenes: any scene with no builder of its own is built as a level. It holds LevelSetup, the
// "LevelFlowControls" object tagged FlowControl with one child per level timeline of the scene (the class
// <scene>FlowControl[Variant...] with a LevelFlowControl beside it, and the cyberspace or hacker-room flow its timeline
// asks for), the managers found by type and the player tagged "Player". A child is named as GameData.xml's
// flowControl attribute names it: "LevelFlowControl" plus the variant ("Variant3"/"Variant_3" -> "Level3",
// "VariantNormal" -> "Normal"); a scene with one timeline has it active, otherwise LevelSetup switches one on.
// The game's classes are looked up by name, so a level holds whatever part of them the build has.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Scenes
{
    static readonly System.Reflection.Assembly Game = System.Reflection.Assembly.Load("Game");

    static partial void RegisterLevels()
    {
        SceneManager.FallbackBuilder = BuildLevel;
    }

    public static void BuildLevel(string scene)
    {
        Add(new GameObject("LevelSetup"), "LevelSetup");
        Add(new GameObject("Managers"), "TimeControl", "TutorialManager", "BriraroAiManager");
        Add(new GameObject("Player") { tag = "Player" }, "PlayerController", "PlayerActions");
        var flowControls = new GameObject("LevelFlowControls") { tag = "FlowControl" };
        string prefix = scene.Replace(' ', '_').Replace("#", "") + "FlowControl";
        Type[] timelines = Game.GetTypes().Where(t => t.Name == prefix || t.Name.StartsWith(prefix + "Variant")).ToArray();
        foreach (Type timeline in timelines)
        {
            string variant = Regex.Replace(timeline.Name.Substring(prefix.Length), @"^Variant_?(\d+)$", "Level$1").Replace("Variant", "");
            var child = new GameObject("LevelFlowControl" + variant);
            child.transform.SetParent(flowControls.transform, false);
            child.SetActive(timelines.Length == 1);
            Add(child, "LevelFlowControl", scene.StartsWith("pi") ? "CyberspaceFlowControl" : null, scene.StartsWith("LevelTest77") ? "HackerFlowControl" : null);
            child.AddComponent(timeline);
        }
    }

    // Adds the named game components that the build holds.
    static void Add(GameObject go, params string[] types)
    {
        foreach (string name in types)
        {
            Type type = name == null ? null : Game.GetType(name);
            if (type != null) go.AddComponent(type);
        }
    }
}
