/*
 * Checks what scenes bring up on the platform side: the boot scene's Lua script, GameSight's
 * launch report, Supershout messages, the menu's idle attract scene and screenshots. The network
 * tests point the services at a local StandInServer through environment variables and then read
 * the requests it recorded. Until lets real time pass because that work runs on worker threads.
 * Each test puts back what it changed, such as the log sink, environment variables, save flags and
 * working directory, in a finally block so later tests see the defaults.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Assets.Scripts;
using StandIns;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlatformTests : World
{
    // Runs frames, letting real time pass for the worker threads, until the condition holds (or 5 seconds have gone).
    static bool Until(Func<bool> condition)
    {
        // Each try runs one frame and sleeps 20 ms; the condition is read once more after the
        // loop, so a success on the last try still counts.
        for (int i = 0; i < 250 && !condition(); i++) { Frames(1); Thread.Sleep(20); }
        return condition();
    }

    [Fact] // J32: the boot scene's Lua file
    public void LuaFileReportsAndItsCallbackAnswersMessageToLua()
    {
        var log = new List<string>();
        Action<LogType, string> sink = Debug.Sink;
        // Log lines go to a list while the scene loads, and the old sink is put back in finally.
        Debug.Sink = (type, text) => log.Add(text);
        try
        {
            Scenes.Register();
            SceneManager.LoadNow(Scenes.First);
            Frames(1);
        }
        finally { Debug.Sink = sink; }
        // Only lines starting with Lua are compared, in order.
        Assert.Equal(new[] { "Lua file loaded", "Lua got: Hello" }, log.Where(l => l.StartsWith("Lua")));
    }

    [Fact] // J33
    public void GameSightPostsTheLaunchOfANewSave()
    {
        using (var server = new StandInServer())
        {
            Environment.SetEnvironmentVariable("GAMESIGHT_URL", server.Url);
            // createdSave marks a new save, which is what the launch event is posted for.
            SaveManager.createdSave = true;
            try
            {
                GameSight.Init();
                // An attempt waits for a save; while it waits, no other starts beside it.
                Frames(90);
                // savedGame is set only after 90 frames, so those frames keep the attempt waiting;
                // the request follows once it is set.
                SaveManager.savedGame = true;
                Frames(300);
                Assert.True(Until(() => server.Requests.Length > 0));
                // The extra wait lets a second request arrive if one were sent, which Single below
                // would catch.
                Thread.Sleep(200);
            }
            finally
            {
                Environment.SetEnvironmentVariable("GAMESIGHT_URL", null);
                SaveManager.createdSave = SaveManager.savedGame = false;
            }
            StandInServer.Request launch = server.Requests.Single();
            Assert.Equal("POST /game-superhot/events", launch.Method + " " + launch.Path);
            Assert.Contains("\"eventName\":\"game_launch\"", launch.Body);
            // The body carries the device's unique identifier.
            Assert.Contains(SystemInfo.deviceUniqueIdentifier, launch.Body);
        }
    }

    [Fact] // J33: the host's handler polls the server; messages show one a second, the SUPER word large
    public void SupershoutMessagesBecomeTextOneASecond()
    {
        using (var server = new StandInServer())
        {
            Environment.SetEnvironmentVariable("SUPERSHOUT_URL", server.Url);
            try
            {
                // Both messages are queued on the server before the scene starts polling it.
                server.Shout("HELLO");
                server.Shout("\\SUPER");
                SceneManager.Register("Plain", () => { });
                // Plain is an empty scene; RegisterAttract supplies the handler that polls the
                // server.
                Scenes.RegisterAttract();
                SceneManager.LoadNow("Plain");
                Assert.True(Until(() => TextManager.THIS.CurrentWord == "HELLO"));
            }
            finally { Environment.SetEnvironmentVariable("SUPERSHOUT_URL", null); }
            Assert.StartsWith("GET /api/Messages/", server.Requests[0].ToString());
            Frames(20);
            // After 20 frames HELLO has gone and the next word has not come; 15 frames later SUPER
            // shows without its leading backslash.
            Assert.Null(TextManager.THIS.CurrentWord);
            Frames(15);
            Assert.Equal("SUPER", TextManager.THIS.CurrentWord);
        }
    }

    [Fact] // J34: the menu scene's idle timer
    public void MenuIdleLoadsTheAttractSceneAndAButtonLaunchesTheFirstLevel()
    {
        Scenes.Register();
        SceneManager.LoadNow(Scenes.Menu);
        Frames(1);
        Frames(2, 100000f); // past the timer's idle time, 99999 s
        Assert.Equal("AttractPC", SceneManager.GetActiveScene().name);
        Frames(5);
        Assert.True(UnityEngine.Object.FindObjectOfType<UnityEngine.Video.VideoPlayer>().isPlaying);
        // Space on the attract scene launches the first level through APPlaunchlevel.
        Input.Press(KeyCode.Space);
        Frames(2);
        Assert.Contains(SHGUI.current.views, v => v is APPlaunchlevel);
    }

    [Fact] // J34: a level scene's screenshot key, and the camera's light-swept screenshot from the debug console
    public void ScreenShotKeyWritesAPngUnderScreenshots()
    {
        string dir = Directory.GetCurrentDirectory();
        Directory.CreateDirectory(DataPath);
        // The working directory moves to DataPath so Screenshots is made there, and it is restored
        // in finally.
        Directory.SetCurrentDirectory(DataPath);
        try
        {
            StartFightScene();
            Input.Press(KeyCode.J);
            Frames(1);
            // The console commands are made and initialised here so takeScreenshot can run through
            // Instance.
            new SHConsoleCommands().Init();
            SHConsoleCommands.Instance.Execute("takeScreenshot 8 4 2 false");
        }
        finally { Directory.SetCurrentDirectory(dir); }
        string shot = Directory.GetFiles(Path.Combine(DataPath, "Screenshots"), "SUPERSHOT-*.png").Single();
        // 0x89 is the first byte of every PNG file.
        Assert.Equal(0x89, File.ReadAllBytes(shot)[0]);
        Assert.Single(Directory.GetFiles(Path.Combine(DataPath, "Screenshots"), "ScreenShot *_FINAL.png"));
    }
}
