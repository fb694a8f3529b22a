using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests : World
{
    static void Key(KeyCode key)
    {
        Input.Press(key);
        Frames(1);
        Input.Release(key);
        Frames(15);
    }

    static SHGUIview Top { get { return SHGUI.current.views.Last(); } }

    static string Screen { get { return new string(SHGUI.current.printedText); } }

    static void Boot()
    {
        SaveManager.Instance.RecreateStorage(null);
        Scenes.Register();
        SceneManager.LoadNow(Scenes.First);
        Frames(20);
    }

    // J1: the boot scene loads the save, then the menu scene, whose piOS menu is on SHGUI's screen.
    [Fact]
    public void BootEndsInTheMenu()
    {
        Boot();
        Assert.Equal("SHMenu", SceneManager.GetActiveScene().name);
        Assert.IsType<SHGUIcommanderview>(Top);
        Assert.Contains("superhot.exe", Screen);
        Assert.Contains("SETTINGS", Screen);
        Assert.False((bool)SaveManager.Instance.GetValue(SaveManager.FirstLaunch, true));
    }

    // J2: arrows and Enter open a folder and launch the app of an entry by class name; Esc goes back.
    [Fact]
    public void MenuOpensAFolderAndLaunchesItsApp()
    {
        Boot();
        SHGUIview root = Top;
        for (int i = 0; i < 4; i++) Key(KeyCode.DownArrow);
        Key(KeyCode.Return);
        var folder = Assert.IsType<SHGUIcommanderview>(Top);
        Assert.Equal("C:\\APPS\\", folder.path);
        Key(KeyCode.DownArrow);
        Key(KeyCode.DownArrow);
        Key(KeyCode.Return);
        Assert.IsType<APPcircles>(Top);
        Assert.True((bool)SaveManager.Instance.GetValue("APPcirclesunlocked", false));
        Key(KeyCode.Escape);
        Assert.Same(folder, Top);
        Key(KeyCode.Escape);
        Assert.Same(root, Top);
    }

    // Tagged entries stay hidden until the save unlocks their tag.
    [Fact]
    public void TaggedFolderShowsOnceItsTagIsUnlocked()
    {
        Boot();
        Assert.DoesNotContain("CREDITS", Screen);
        SaveManager.Instance.AddUnlockedFolderTag(1337);
        SHGUI.current.gameObject.AddComponent<piOsMenu>().ForceStart();
        Frames(15);
        Assert.Contains("CREDITS", Screen);
    }

    // An arena with no best yet shows none: a race as the others do, in kills.
    [Fact]
    public void EndlessFolderShowsANewRaceWithoutABestTime()
    {
        Boot();
        SaveManager.Instance.SetValue(SaveManager.TotalKills, 9999); // the race's kills to unlock it
        for (int i = 0; i < 6; i++) Key(KeyCode.DownArrow);
        Key(KeyCode.Return);
        Assert.EndsWith(" BEST 0 KILLS", ((SHGUIcommanderview)Top).buttons.First(b => b.suffixView.text == "RACE").data);
    }

    // J10: saves rotate over three files (a save within 10 s rewrites the newest), a new run reads the newest,
    // and an unreadable newest file falls back to the one before.
    [Fact]
    public void SavesRotateAndFallBackToTheOlderFile()
    {
        SaveManager save = SaveManager.Instance;
        save.RecreateStorage(null);
        save = SaveManager.Instance;
        for (int i = 1; i <= 4; i++)
        {
            save.SetValue("kills", i);
            save.Save();
            if (i != 2) Frames(1, 11f);
        }
        Assert.Equal(new[] { "super.hot", "super_2.hot", "super_3.hot" }, Directory.GetFiles(DataPath, "*.hot").Select(Path.GetFileName).OrderBy(n => n));
        save.RecreateStorage(null);
        SaveManager.Instance.Load();
        Assert.Equal(4, SaveManager.Instance.GetValue("kills"));
        File.WriteAllText(Path.Combine(DataPath, "super_3.hot"), "broken");
        SaveManager.Instance.Load();
        Assert.Equal(3, SaveManager.Instance.GetValue("kills"));
    }
}
