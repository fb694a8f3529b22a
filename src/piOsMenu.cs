using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// The piOS menu of the SHMenu scene: builds the file commander from Resources/FolderStructure
/// (folders and items, each maybe carrying a tag: tagged ones show only when their tag is allowed,
/// and those whose tag is being downloaded show a transfer first). Folders open as views on top of
/// it; items launch their app by class name, or, for the exploit, the next story level (in a menu a
/// script queued, the exploit closes the menu instead). Scripts start it themselves (ForceStart),
/// the menu scene on Start.
/// </summary>
public class piOsMenu : MonoBehaviour
{
    public const int BaseTag = 1;
    public bool dontShowExploit;
    public bool dontShowPlayLast;
    bool started;
    bool queuedMenu;

    void Start()
    {
        if (started) return;
        if (piOsMenuLauncher.ForceFirstLaunch)
        {
            piOsMenuLauncher.ForceFirstLaunch = false;
            started = true;
            gameObject.AddComponent<FirstLaunch>();
            return;
        }
        GameplayModifiers.ResetChallenge(); // back in the menu, a challenge run is over
        SHGUIcommanderview menu = ForceStart(false);
        if (Settings.GoToSettings) menu.buttons.Find(b => b.prefix.StartsWith("SETTINGS ")).Run(); // a restart the settings asked for
        Settings.GoToSettings = false;
    }

    // Without a tag list, the base tag and the tags the save has unlocked are allowed. queued puts the menu in
    // SHGUI's queue instead of on top.
    public SHGUIcommanderview ForceStart(bool queued = false, List<int> allowedTags = null, List<int> downloadedTags = null, float downloadSpeed = 1f)
    {
        started = true;
        queuedMenu = queued;
        if (allowedTags == null)
        {
            allowedTags = SaveManager.Instance.GetTags();
            allowedTags.Add(BaseTag);
        }
        XElement root = XDocument.Parse(Resources.Load<TextAsset>("FolderStructure").text).Root;
        SHGUIcommanderview view = Folder(root, "C:\\", false, allowedTags, downloadedTags ?? new List<int>(), downloadSpeed);
        if (queued) SHGUI.current.AddViewToQueue(view);
        else SHGUI.current.AddViewOnTop(view);
        return view;
    }

    SHGUIcommanderview Folder(XElement folder, string path, bool sub, List<int> allowed, List<int> downloading, float speed)
    {
        SHGUIcommanderview view = new SHGUIcommanderview { path = path, closeOnEsc = sub };
        if (sub)
            view.AddButtonView(Row("/..", "MENU_UPFOL8CHARS".T(), view.Kill).SetData("piOsMenu.directory.01.DIRECTORY".T() + " " + "piOsMenu.goUp.02.GO_UP".T()));
        int transfers = 0;
        if ((string)folder.Attribute("type") == "endless")
            foreach (LevelInfo level in LevelSetup.EndlessLevels.Where(l => !l.endlessInfo.isLocked))
                view.AddButtonView(Row(level.SceneFileName, new[] { "STANDARD", "TIMED", "RACE" }[(int)level.Mode], () => SHGUI.current.LaunchLevelViaApp(level))
                    .SetData(level.UniqueSHName + " BEST " + (level.Mode == EndlessControl.EndlessMode.RaceToKillCount && level.LoadLevelKillInfo().raceToKillBestTime < float.MaxValue ? level.LoadLevelKillInfo().raceToKillBestTime.ToString("0.00") + "s" : level.LoadLevelKillInfo().normalBest + " KILLS")));
        if ((string)folder.Attribute("type") == "challenges")
            foreach (ChallengeInfo challenge in GameplayModifiers.AllChallenges)
            {
                challenge.GetChallengeProgress(out int total, out int finished);
                view.AddButtonView(Row(challenge.Name, finished + "/" + total, () => StartChallenge(challenge)).SetData(challenge.Name + " " + finished + "/" + total));
            }
        foreach (XElement e in folder.Elements())
        {
            int tag = (int?)e.Attribute("tag") ?? 0;
            string type = (string)e.Attribute("type");
            if (tag != 0 && !allowed.Contains(tag) || type == "exploit" && dontShowExploit || type == "playlast" && dontShowPlayLast) continue;
            string name = (string)e.Attribute("name");
            string appclass = (string)e.Attribute("appclass");
            SHGUIcommanderbutton button;
            if (e.Name != "item")
            {
                XElement inside = e;
                button = Row(name, "<DIR>", () => SHGUI.current.AddViewOnTop(Folder(inside, path + name + "\\", true, allowed, downloading, speed)))
                    .SetData("piOsMenu.directory.01.DIRECTORY".T() + " " + name);
            }
            else if (type == "exploit") // a script's queued menu closes, so the script's queue goes on to its next level
                button = Row(name, "<EXE>", queuedMenu ? (System.Action)view.Kill : LaunchStory).SetData(name);
            else
                button = Row(name, "<APP>", () => Launch(appclass)).SetData(appclass);
            view.AddButtonView(button);
            if (tag != 0 && downloading.Contains(tag)) button.MarkAsDownloadable(transfers++ * 0.5f, 2f / speed);
        }
        return view;
    }

    static SHGUIcommanderbutton Row(string name, string kind, System.Action action)
    {
        if (name.Length > 12) name = name.Substring(0, 12);
        SHGUIcommanderbutton button = new SHGUIcommanderbutton(name.PadRight(12) + "│", 'w', action);
        button.suffixView.text = kind.Length > 8 ? kind.Substring(0, 8) : kind;
        return button;
    }

    // An app opened from the menu counts as unlocked (the all-apps achievement reads these keys).
    static void Launch(string appclass)
    {
        SaveManager.Instance.SetValue(appclass + SaveManager.AppUnlocked, true);
        SHGUI.current.LaunchAppByName(appclass);
    }

    // A challenge plays the story's levels from the first one it counts, with only its modifiers on.
    static void StartChallenge(ChallengeInfo challenge)
    {
        GameplayModifiers.CurrentChallenge = challenge;
        SHGUI.current.LaunchLevelViaApp(LevelSetup.Levels.First(l => !l.IsIntermission && !l.IgnoreInChallenges && !l.ExcludeFromChallenges.Contains(challenge.ID)));
    }

    static void LaunchStory()
    {
        LevelSetup.PrepereLevels();
        SHGUI.current.LaunchLevelViaApp(LevelSetup.GetNewLevelInfo());
    }
}
