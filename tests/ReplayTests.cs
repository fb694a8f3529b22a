// The replays (J27): keyframe timelines recorded by LanridorThis and played back through mimics, the editor's trim;
// and the capture (J28): frames encoded by ffmpeg into an mp4 with its .replayspec, uploaded to the stand-in server.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Assets.NGif;
using Assets.Scripts.Utilities.Replays;
using SHReplays;
using UnityEngine;
using Utilities.Replays;
using Xunit;

public class ReplayTests : World
{
    [Fact] // A story level records from its fade-in on.
    public void ALevelRecordsFromItsFadeIn()
    {
        SHReplaysManager.Instance.StopRecording(true);
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadNow("BeltatixAddictIntro_P");
        Frames(90);
        Assert.True(SHReplaysManager.Instance.IsRecording);
        Assert.True(SHReplaysManager.Instance.CurrentTime > 0f);
    }

    // J27: the editor opens on the capture key over a won level's replay; holding the mark key plays at 0.3x while
    // the trim grows, its release loops the clip; the capture key a second later starts the capture.
    [Fact]
    public void TheEditorsKeysTrimTheReplayAndStartItsCapture()
    {
        LevelTestsFlowControl.PhaseRules = false;
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadNow("LevelTests");
        new GameObject("LevelFlowControl").AddComponent<LevelFlowControl>().gameObject.AddComponent<LevelTestsFlowControl>();
        SHReplaysManager.Instance.StartRecording(); // this timeline has no fade-in to start it
        TimeControl.forcedTimeScale = 1f;
        Frames(300);
        TimeControl.forcedTimeScale = -1f; // the player stands still: level time all but stops during the replay
        Click(KeyCode.F5);
        BralarixPlayer player = BralarixPlayer.Current;
        Assert.Equal(EditReplayMode.TurboFresh, player.replayEditingApp.currentMode);
        player.Pause();
        player.Unpause(); // the replay plays on
        Frames(30);
        Assert.True(player.playbackSpeedMultiplier > 0f);
        Input.Press(KeyCode.Mouse0);
        Frames(30);
        Assert.Equal(0.3f, player.playbackSpeedMultiplier, 1);
        Assert.InRange(player.trimEnd - player.trimStart, 0.2f, 0.3f);
        Input.Release(KeyCode.Mouse0);
        Frames(2);
        Assert.True(player.playTrimmed);
        Assert.Equal(EditReplayMode.ClipPlayback, player.replayEditingApp.currentMode);
        Input.Press(KeyCode.F5);
        Frames(1);
        Assert.True(player.capturingReplay);
        Assert.InRange(player.currentTime, player.trimStart, player.trimStart + 0.01f); // from the clip's start
    }

    // A lamp moving along x at 1 unit a second, recorded for 2 s, then played back.
    static void RecordAndPlayBack()
    {
        new GameObject("Replays").AddComponent<SHReplays.SHReplays>();
        var lamp = new GameObject("Lamp");
        lamp.AddComponent<Light>();
        lamp.AddComponent<LanridorThis>().mode = LanridorThis.PiotringMode.Light;
        SHReplaysManager.Instance.StartRecording();
        for (int i = 0; i < 60; i++)
        {
            lamp.transform.position = new Vector3(Time.timeSinceLevelLoad, 0f, 0f);
            Frames(1);
        }
        lamp.SetActive(false);
        SHReplaysManager.Instance.StopRecording(true);
        SHReplaysManager.Instance.StartPlayback();
    }

    // J27: played back at a chosen time, the lamp's mimic stands where the lamp stood then.
    [Fact]
    public void PlaybackAtATimeGivesTheRecordedPosition()
    {
        RecordAndPlayBack();
        Assert.InRange(SHReplaysManager.Instance.ReplayTotalTime, 1.9f, 2.1f);
        SHReplaysManager.Instance.SetPlaybackTime(1.2f);
        Assert.Equal(1.2f, GameObject.Find("Mimic: 0-0").transform.position.x, 1);
    }

    // J27: marked frames widen the trim (kept inside the replay); a trimmed clip played past its end starts over.
    [Fact]
    public void MarkedFramesTrimTheReplayToALoopingClip()
    {
        RecordAndPlayBack();
        var player = new GameObject("Player").AddComponent<BralarixPlayer>();
        player.currentTime = 1.5f;
        player.MarkCurrentFrameForTrimming();
        Assert.Equal(1.532f, player.trimEnd, 3);
        player.currentTime = 0.5f;
        player.MarkCurrentFrameForTrimming();
        player.currentTime = 3f;
        player.MarkCurrentFrameForTrimming();
        Assert.Equal(0.5f, player.trimStart, 3);
        Assert.Equal(1.532f, player.trimEnd, 3);
        player.playTrimmed = true;
        player.currentTime = 1.6f;
        player.UpdateCurrentTimeAndCheckLooping();
        Assert.True(player.replayLooped);
        Assert.Equal(0.5f, player.currentTime, 3);
    }

    // J28: a capture started and stopped by the level flow (its frames all encoded by then) leaves an mp4 that ffmpeg
    // encoded and its .replayspec; the mp4 is uploaded to the stand-in server, which serves it at the share address its
    // short id makes; J31: the upload earns the replay_uploaded achievement.
    [Fact]
    public void CaptureWritesAnMp4AndItsReplayspecAndUploadsIt()
    {
        using (var server = new StandIns.StandInServer())
        {
            KillstagramController.APIAddress = server.Url;
            var camera = new GameObject("ReplayCamera");
            camera.AddComponent<Camera>();
            camera.AddComponent<ReplayRecorder>().FrameHeight = 64;
            Frames(1);
            Assert.Empty(ReplayManager.Instance.GetCompleteReplayList()); // no capture yet, nor its folder
            LevelFlowControl.StartCapturingReplay();
            Frames(30, 1f / 60f);
            for (int i = 0; i < 100; i++) { Frames(1, 0f); Thread.Sleep(10); } // every frame encoded before the capture stops
            LevelFlowControl.StopCapturingReplay(true, 3);
            for (int i = 0; i < 500 && SaveManager.Instance.GetValue(SaveManager.RepleyUploaded) == null; i++) { Frames(1); Thread.Sleep(10); }

            ReplayManager.EncodedReplaySpec spec = ReplayManager.Instance.GetCompleteReplayList().Single();
            Assert.Equal(3, spec.Score);
            Assert.Equal(".mp4", Path.GetExtension(spec.Path));
            Assert.Equal(File.ReadAllBytes(spec.Path), new WebClient().DownloadData(server.Url + "/s/1"));
            var achievement = new AchievementReplayUploaded();
            achievement.Tick();
            Assert.True(achievement.IsCompleted());
        }
    }

    // J28: a GIF that GfycatUpload posts is kept by the stand-in server and served at the address it answers.
    [Fact]
    public void APostedGifIsServedAtTheAddressAnswered()
    {
        using (var server = new StandIns.StandInServer())
        {
            Environment.SetEnvironmentVariable("GFYCAT_URL", server.Settings()["GFYCAT_URL"]);
            byte[] gif = Convert.FromBase64String("R0lGODlhAQABAIAAAP///wAAACH5BAEAAAAALAAAAAABAAEAAAICRAEAOw==");
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, gif);
            string answer = null;
            GfycatUpload.PostGifAsync(file, (sent, total) => { }, (response, key) => answer = new StreamReader(response.GetResponseStream()).ReadToEnd());
            for (int i = 0; i < 500 && answer == null; i++) Thread.Sleep(10);
            Assert.Equal(gif, new WebClient().DownloadData(answer.Trim('"')));
        }
    }

    // An upload that no server answers ends in the finished callback, with no response.
    [Fact]
    public void AGifUploadThatNoServerAnswersCallsBackWithNoResponse()
    {
        Environment.SetEnvironmentVariable("GFYCAT_URL", "http://127.0.0.1:1/");
        string file = Path.GetTempFileName();
        bool finished = false;
        HttpWebResponse answer = null;
        GfycatUpload.PostGifAsync(file, (sent, total) => { }, (response, key) => { answer = response; finished = true; });
        for (int i = 0; i < 500 && !finished; i++) Thread.Sleep(10);
        Environment.SetEnvironmentVariable("GFYCAT_URL", null);
        Assert.True(finished);
        Assert.Null(answer);
    }

    // A slow motion asked for after the last one's return to normal speed leaves that return in place.
    [Fact]
    public void ReplaySpeedIsNormalBetweenTwoSlowMotions()
    {
        var slowmo = new SHReplaySlowmo();
        slowmo.Record(0.5f, 1f, 0.5f);
        slowmo.Record(0.5f, 3f, 0.5f);
        Assert.Equal(1f, slowmo.GetSlowmo(2.5f), 3);
    }
}
