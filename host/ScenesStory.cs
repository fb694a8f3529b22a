// The console scenes of the story: for each Story level of GameData.xml that adds a script, a scene holding the
// terminal (SHGUI), the managers the scripts and the level launch look up, and LevelSetup, which adds the script.
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Scenes
{
    static partial void RegisterStory()
    {
        XDocument data = XDocument.Parse(Resources.Load<TextAsset>("GameData").text);
        foreach (XElement level in data.Descendants("Story").Descendants("Level").Where(e => e.Attribute("addObject") != null))
            SceneManager.Register(level.Attribute("scene").Value, () =>
            {
                new GameObject("SHGUI").AddComponent<SHGUI>();
                var managers = new GameObject("Managers");
                managers.AddComponent<TutorialManager>();
                managers.AddComponent<GameplayModifiers>();
                new GameObject("LevelSetup").AddComponent<LevelSetup>();
            });
    }
}
