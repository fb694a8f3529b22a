// What the menu scene holds for its apps: the language selector (it reloads the menu when the chosen language changes),
// the camera that APPvideo looks up by name, and the crosshairs the clicker hides (idle: nothing aims in the menu).
using UnityEngine;

public static partial class Scenes
{
    public static void AddMenuApps()
    {
        new GameObject("LocalizationLanguageSelector").AddComponent<LocalizationLanguageSelector>();
        new GameObject("MovieCamera").AddComponent<Camera>();
        new GameObject("Crosshair").AddComponent<Crosshair2D>().enabled = false;
        new GameObject("HotswitchCrosshair").AddComponent<HotswitchCrosshair>();
    }
}
