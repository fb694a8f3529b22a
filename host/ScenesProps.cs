// The components a level scene holds that only its art scene would place: the speedrun timers on the level's UI (two
// UI Texts, off until the piOS setting turns one on) and the hotswitch mod that gives the player the hotswitch power
// in endless levels and with the Hotswitch modifier (its prefab: Scenes.BuildHotswitch's power); the screenshot keys
// (ScreenShot), the shot a scream takes (ScreamShot, its microphone the AudioSource beside it) and the main camera's
// light-swept screenshot (TakeScreenshotCamera, with the directional light it turns).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    public static void BuildProps()
    {
        var ui = new GameObject("SpeedrunTimers");
        var timers = ui.AddComponent<SpeedrunTimers>();
        timers.SpeedrunTimerRT = Part(ui, "SpeedrunTimerRT").AddComponent<Text>();
        timers.SpeedrunTimerVT = Part(ui, "SpeedrunTimerVT").AddComponent<Text>();
        timers.SpeedrunTimerRT.enabled = timers.SpeedrunTimerVT.enabled = false;
        Resources.RegisterPrefab("Prefabs/Player/Hotswitch", () => BuildHotswitch().gameObject);
        var shots = new GameObject("Screenshots");
        shots.AddComponent<AudioSource>();
        shots.AddComponent<ScreenShot>();
        shots.AddComponent<ScreamShot>();
        new GameObject("Directional light rt").AddComponent<Light>().type = LightType.Directional;
        GameObject.Find("_Camera").AddComponent<TakeScreenshotCamera>();
        new GameObject("HotswitchMod").AddComponent<HotswitchMod>().HotswitchPrefab = (GameObject)Resources.Load("Prefabs/Player/Hotswitch");
    }
}
