// What the menu scene holds for its apps: the language selector (it reloads the menu when the chosen language changes)
// and the camera that APPvideo looks up by name.
using UnityEngine;

public static partial class Scenes
{
    public static void AddMenuApps()
    {
        new GameObject("LocalizationLanguageSelector").AddComponent<LocalizationLanguageSelector>();
        new GameObject("MovieCamera").AddComponent<Camera>();
    }
}
