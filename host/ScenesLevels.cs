// The level scenes: any scene with no builder of its own is built as a level. It holds the terminal (SHGUI),
// LevelSetup, the managers found by type, the player (BuildPlayer, with its idle timer) and the "LevelFlowControls" object tagged
// FlowControl with one child per level timeline of the scene (the class <scene>FlowControl[Variant...] with a
// LevelFlowControl beside it, and the cyberspace or hacker-room flow its timeline asks for). A child bears the name
// GameData.xml's flowControl gives it ("LevelFlowControl" and the variant without "Variant", or "Level" and the
// variant's number, as TowerTop3's switches ask); a scene with one timeline has it active, otherwise LevelSetup
// switches one on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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
        managers.AddComponent<CommentaryManager>();
        BuildPlayer(Vector3.zero).AddComponent<AttractMode>();
        if (Regex.IsMatch(scene, "^(BeltatixFall_P2|BeltatixHotswitchCorridor|TheyAreYourTools_C_2|TowerTop3?)$")) BuildHotswitch(); // the timelines that use the power
        AddAchievements();
        BuildFight();
        BuildEnemies();
        BuildProps();
        BuildSceneParts(scene);
        if (scene == "BeltatixFall_P2") BuildFactory(new Vector3(0f, -1.6f, 8f), true).transform.rotation = Quaternion.Euler(0f, 180f, 0f); // the enemy its timeline waits for the player to hotswitch into
        var quality = new GameObject("QualityEffects").AddComponent<QualityEffectReferencer>(); // the camera's effects that timelines switch
        quality.BlitRenderTextureEffect = quality.gameObject.AddComponent<BlitRenderTexture>();
        var flowControls = new GameObject("LevelFlowControls") { tag = "FlowControl" };
        string prefix = scene.Replace(' ', '_').Replace("#", "") + "FlowControl";
        BuildReplays();
        Type[] timelines = Game.GetTypes().Where(t => t.Name == prefix || t.Name.StartsWith(prefix + "Variant")).ToArray();
        XElement[] levels = XDocument.Parse(Resources.Load<TextAsset>("GameData").text).Descendants("Level").Where(e => (string)e.Attribute("scene") == scene).ToArray();
        var names = levels.Select(e => (string)e.Attribute("flowControl")).ToList();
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
        if (prefix.StartsWith("LevelTest77")) BuildRoom();
        if (levels.Any(e => e.Parent.Name == "Story") && !prefix.StartsWith("pi") && scene != "BeltatixDarkAlley_P") BuildPickup("PistolGun", new Vector3(0f, -1.4f, 1f)); // a gun at the player's feet for a fight with pistols (the dark alley's is on its shelf)
        if (prefix.StartsWith("pi")) BuildCyberScene(scene); // its own objects for the cyber timelines' fields first
        if (flowControls.GetComponentInChildren<Beltatix_oldboy_break_in_PFlowControlVariantNormal>(true) is Beltatix_oldboy_break_in_PFlowControlVariantNormal breakIn) breakIn.EnemiesToSpawn = SpawnerGroup("EnemiesToSpawn");
        if (flowControls.GetComponentInChildren<BeltatixDonutAlleyFlowControl>(true) is BeltatixDonutAlleyFlowControl donutAlley) donutAlley.Spawner = SpawnerGroup("Spawner");
        if (flowControls.GetComponentInChildren<ZenrorenDonutAlleyFlowControl>(true) is ZenrorenDonutAlleyFlowControl zenroren) zenroren.JaJebe = SpawnerGroup("JaJebe");
        foreach (LevelTimeline timeline in flowControls.GetComponentsInChildren<LevelTimeline>(true)) FillFields(timeline);
    }

    // A wave switched on just before the timeline's ending counts the enemies: a spawner of two, counted from that frame
    // (factories join the count only on their Start).
    static GameObject SpawnerGroup(string name)
    {
        var group = new GameObject(name);
        group.SetActive(false);
        BuildSpawner(new[] { new Vector3(-3f, -1.6f, 9f), new Vector3(3f, -1.6f, 9f) }, 2).transform.SetParent(group.transform, true);
        return group;
    }

    // The hacker room's walls and ceiling, 30 m round the player (the floor is his): a shot that meets no one meets the room.
    static void BuildRoom()
    {
        foreach (Vector3 side in new[] { Vector3.forward, Vector3.back, Vector3.left, Vector3.right, Vector3.up })
        {
            var wall = new GameObject("Wall") { layer = LayerMask.NameToLayer("Environment") };
            wall.transform.position = side * 30f;
            wall.AddComponent<BoxCollider>().size = Vector3.one * 60f - Vector3.Scale(side, side) * 59.8f; // 0.2 m thick
        }
    }

    // The scene objects a timeline's empty public fields name, a few metres ahead of the player: an enemy group (inactive
    // factories side by side across, that spawn when the timeline switches it on; those of a list that its Awake
    // subscribes to, on from the start), a weapon pickup (the katana where the field names it or takes a pickup), an
    // empty list, a blank material, or an object of its own (with the component the field asks for).
    static void FillFields(Component timeline)
    {
        int i = 0;
        foreach (FieldInfo f in timeline.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            Type type = f.FieldType;
            string name = f.Name.ToLower();
            var at = new Vector3((i++ % 5 - 2) * 1.5f, 0f, 5f);
            if (type == typeof(LayerMask) && (LayerMask)f.GetValue(timeline) == 0) f.SetValue(timeline, (LayerMask)LayerMask.GetMask("Default", "Environment", "Enemies")); // what a ray may meet
            if (f.GetValue(timeline) != null) continue;
            if (type == typeof(GameObject) && f.Name == "TeleportPower" && UnityEngine.Object.FindObjectOfType<TeleportPower>() is TeleportPower power) { f.SetValue(timeline, power.gameObject); continue; } // the power the timeline switches off and on (found: its Awake, that sets Instance, runs after the build)
            if ((type == typeof(HotswitchableObject) || type == typeof(PejAiBody)) && UnityEngine.Object.FindObjectOfType(type) is Component shared) { f.SetValue(timeline, shared); continue; } // the scene's one server, one hacker, that each variant names
            bool factories = type == typeof(List<BriraroAiFactory>) && timeline.GetType().GetMethod("Awake", BindingFlags.NonPublic | BindingFlags.Instance) != null; // a wave whose spawns the timeline's Awake subscribes to
            if (!factories && (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
                f.SetValue(timeline, type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type));
            else if (type == typeof(Material)) f.SetValue(timeline, new Material(Shader.Find("Standard")));
            else if ((type == typeof(GameObject) || type == typeof(GunPickup)) && Regex.IsMatch(name, "weapon|waepon|katana|gun|throwable") && !name.StartsWith("guy")) // the bar's guy that picks up a gun is an enemy
            {
                var pickup = (GameObject)Resources.Load("Prefabs/Weapons/" + (name.Contains("katana") || type == typeof(GunPickup) ? "Katana" : "PistolGun") + "Pickup");
                f.SetValue(timeline, type == typeof(GameObject) ? (object)pickup : pickup.GetComponent<GunPickup>());
            }
            else if (factories || type == typeof(GameObject) && Regex.IsMatch(name, "enem|wave|spawn|subject|guy|phase|security|police|conductor|^van$") && !Regex.IsMatch(name, "trigger|target"))
            {
                int count = name.EndsWith("subject01") || name == "toolsenemies" || name.StartsWith("guy") ? 1 : 2; // the hotswitch tutorial's one body to take over and one tool: its counts (below 2, below 1) fall with each old body; the bar's one guy
                GameObject group = EnemyGroup(f.Name, Enumerable.Range(0, count).Select(k => new Vector3((2 * (i % 4) + k - 4) * 2f, -1.6f, 8f)).ToArray()); // side by side across, by field index: none in another's line of fire
                if (name.Contains("dance")) // the dancers' names begin with their delay in seconds
                    for (int k = 0; k < count; k++) group.transform.GetChild(k).GetComponent<BriraroAiFactory>().Initer.GetComponent<BriraroAiIniter>().SpawnedEnemyName = k + 1 + f.Name;
                if (name.StartsWith("guy")) // the bar's guy that picks up a gun comes without one: his fists
                    group.transform.GetChild(0).GetComponent<BriraroAiFactory>().Initer.GetComponent<BriraroAiIniter>().Weapon = WeaponSelector.Melee;
                group.SetActive(factories); // a wave the timeline hears of is there from the start
                f.SetValue(timeline, factories ? (object)group.GetComponentsInChildren<BriraroAiFactory>().ToList() : group);
            }
            else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = type == typeof(Bullet) ? BulletPrefab(f.Name) : type == typeof(PejAiBody) || name.EndsWith("enemytarget") ? Enemy()
                    : type == typeof(BreakGlass) ? BuildGlass(at, new Vector3(2f, 2f, 0.05f)).gameObject : new GameObject(f.Name);
                go.transform.position = type == typeof(PejAiBody) ? at + new Vector3(0f, -1.6f, 0f) : at; // a body stands on the enemies' floor, its torso before the player's eyes
                bool active = go.activeSelf && !name.EndsWith("enemytarget"); // an enemy the timeline switches on
                go.SetActive(false); // what the component's Awake needs comes first
                if (type == typeof(HotswitchableObject)) Part(go, "Look").AddComponent<ConcreteCrystalController>();
                if (type == typeof(GameObject) && name.EndsWith("camera")) go.AddComponent<Camera>(); // a camera the timeline looks through
                if (f.Name == "UltraPower") { go.AddComponent<UltraEndingPower>(); active = false; } // the power the tower top's last fight switches on: the player's ULTRA
                if (type == typeof(MonitorScreenController)) go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
                Component c = type == typeof(GameObject) ? null : type == typeof(Transform) ? go.transform : go.GetComponentInChildren(type, true) ?? go.AddComponent(type);
                if (type == typeof(GameObject) && Regex.IsMatch(name, "trigger|canhotswitch")) // a zone the player walks into ahead
                {
                    go.transform.position = at + new Vector3(0f, 0f, 15f); // beyond the marks he is teleported to
                    var zone = go.AddComponent<BoxCollider>();
                    zone.isTrigger = true;
                    zone.size = new Vector3(8f, 4f, 8f);
                }
                if (c is SpawnerDoorController door) door.nestedModel = go;
                if (c is HotswitchableObject server) // a server the player's hotswitch can aim at
                {
                    server.TargetPosition = go.transform;
                    go.AddComponent<BoxCollider>();
                    go.layer = LayerMask.NameToLayer("Hotswitchable");
                }
                go.SetActive(active);
                f.SetValue(timeline, (object)c ?? go);
            }
        }
    }
}
