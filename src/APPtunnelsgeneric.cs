/*
 * Plays the tunnel transition as a timeline of phases: a recorded text animation runs forward when
 * going in or backward when going out, with matching sounds, white flashes, scramble overlays and
 * fades. Each phase's OnStart builds views and starts clips. Its end rule either waits a fixed
 * time or waits for the recording to report finished. Fields hold the recording view and audio
 * sources, so a later phase can kill or fade what an earlier phase started. The terminal loop
 * sound is faded whenever a timeline is built.
 */
using UnityEngine;

public class APPtunnelsgeneric : SHGUIanimationtimeline
{
    APPplayrecordedtext tunnelsAPP;
    APPscrollconsole consoleAPP;

    /// <summary>
    /// When set, the short going-in timeline kills this whole view as soon as the recording
    /// finishes, so the white flash and the loading sound never appear.
    /// </summary>
    bool autoEnd = false;

    public APPtunnelsgeneric(bool goingIn, bool longVersion, bool endWithScramble = false, bool withConsoleIntro = false)
    {
        Init(goingIn, longVersion, endWithScramble, withConsoleIntro);
    }

    /// <summary>
    /// Builds the short going-in timeline and only then sets autoEnd. This order still works
    /// because autoEnd is read only when the second phase starts, not while phases are appended.
    /// </summary>
    public APPtunnelsgeneric()
    {
        Init(true, false);
        autoEnd = true;
    }

    /// <summary>
    /// Resets the phase counter and skip target before appending phases, so the new timeline starts
    /// from its first phase. Quitting and skipping stay disabled for its whole run.
    /// </summary>
    private void Init(bool goingIn, bool longVersion, bool endWithScramble = false, bool withConsoleIntro = false)
    {
        allowQuitting = false;
        allowSkipping = false;

        dontDrawViewsBelow = true;

        //clear the timeline
        phase = 0;
        SkipToPhase = -9;

        if (goingIn)
        {
            GoingInTimeline(longVersion, longVersion);
        }
        else
        {
            GoingOutTimeline(longVersion, endWithScramble);
        }


        AudioManager.Instance.FindObjectAndFade("terminal_loop", 5, 0, true, true);
    }
    /// <summary>
    /// These audio sources live in fields because one phase's OnStart starts them and a later phase
    /// fades them.
    /// </summary>
    AudioSource GoingInTunnelSound;
    AudioSource GoingInTunnelLongSound;
    AudioSource TunnelsEndSound;
    AudioSource TerminalLoopSound;
    AudioSource TerminalLoadingSound;
    AppHotswitch scrambleView;

    /// <summary>
    /// Short version: a 0.05 s phase starts the going-in sound, then a phase plays part of
    /// TunnelsSlow with start, end, duration and curve from TunnelsManager, then a 0.75 s
    /// white-and-scramble flash runs. Long version: there is no sound phase, the recording phase
    /// starts the long sound itself, and the flash lasts 2 s.
    /// </summary>
    void GoingInTimeline(bool longVersion, bool withConsoleIntro = false)
    {
        if (!longVersion)
        {
            NewPhase()
                    .OnStart(() =>
                    {
                        // Kept so the short version's final phase can fade it out over 0.3 s.
                        GoingInTunnelSound = AudioManager.Instance.PlayClip
                                                (
                                                    AudioManager.AudioClips["GOING_IN_TUNNEL"],
                                                    null,
                                                    0.06f,
                                                    AudioManager.Instance.mixerInterfaceSFX,
                                                    128,
                                                    false,
                                                    false,
                                                    true
                                                );
                    })
                    .EndAfter(0.05f);
        }

        if (longVersion)
        {
            //long version
            NewPhase()
                .OnStart(() =>
                    {
                        // With OverrideProgress, the whole TunnelsServerV5 recording plays from 0
                        // to 1 over 10 s with no position curve. Otherwise TunnelsSlow plays the
                        // configured long range and holds its last frame.
                        if (TunnelsManager.Instance.OverrideProgress)
                        {
                            tunnelsAPP = AddSubView(new APPplayrecordedtext("TunnelsServerV5").SetDirection(true)) as APPplayrecordedtext;
                            tunnelsAPP.InitialProgress = 0;
                            tunnelsAPP.Duration = 10;
                            tunnelsAPP.FinalProgress = 1;
                            tunnelsAPP.PositionCurve = null;
                        }
                        else
                        {
                            tunnelsAPP = AddSubView(new APPplayrecordedtext("TunnelsSlow").SetDirection(true)) as APPplayrecordedtext;
                            tunnelsAPP.InitialProgress = TunnelsManager.Instance.TunnelsLongStart;
                            tunnelsAPP.Duration = TunnelsManager.Instance.TunnelsLongDuration;
                            tunnelsAPP.FinalProgress = TunnelsManager.Instance.TunnelsLongEnd;
                            tunnelsAPP.PositionCurve = TunnelsManager.Instance.TunnelsLongCurve;
                            tunnelsAPP.StayOnLastFrame = true;
                        }

                        GoingInTunnelLongSound = AudioManager.Instance.PlayClip
                                                (
                                                    AudioManager.AudioClips["GOING_IN_TUNNEL_LONG"],
                                                    null,
                                                    0.06f,
                                                    AudioManager.Instance.mixerInterfaceSFX,
                                                    128,
                                                    false,
                                                    false,
                                                    true
                                                );
                    })
                .EndCondition(() =>
                    {
                        // The timeline does not advance until the recording view reports finished.
                        return (tunnelsAPP.finished);
                    });
            //phase stays alive until tunnels finish

            NewPhase()
                .OnStart(() =>
                    {
                        // Removes the recording before the flash covers the 64x24 screen.
                        if (tunnelsAPP != null)
                            tunnelsAPP.Kill();

                        SHGUIview scrambview;
                        // Full-screen rectangle of character 9608 in colour 'w'. Fade-in speed
                        // 1000 makes it appear at once, while the scramble rect added after it
                        // fades in at speed 2.
                        scrambview = new SHGUIrect(0, 0, 64, 24, 'w', (char)9608, 2);
                        scrambview.overrideFadeInSpeed = 1000;

                        AddSubView(scrambview);

                        scrambview = new SHGUIscrambrect(0, 0, 64, 24);
                        scrambview.PunchIn(1);
                        scrambview.overrideFadeInSpeed = 2;

                        //stop tunnels sound
                        GoingInTunnelLongSound.gameObject.AddComponent<AudioFadeOutAndDestroy>().fadeoutTime = 0.3f;

                        //play loading sound & tunnels end sound
                        TerminalLoadingSound = AudioManager.Instance.PlayClip
                                                    (
                                                        AudioManager.AudioClips["Sounds/Source/R_Terminal_LoadingC"],
                                                        null,
                                                        AudioManager.LoadingSoundVolume,
                                                        AudioManager.Instance.mixerInterfaceLoading,
                                                        128,
                                                        true,
                                                        true,
                                                        false
                                                    );
                        TunnelsEndSound = AudioManager.Instance.PlayClip
                                                (
                                                    AudioManager.AudioClips["TunnelsEnd"],
                                                    null,
                                                    1,
                                                    AudioManager.Instance.mixerInterfaceSFX,
                                                    128,
                                                    true,
                                                    false,
                                                    false
                                                );


                        // Added last, after the sounds have started, so the scramble rect follows
                        // the white rect among the subviews.
                        AddSubView(scrambview);
                    })
                .EndAfter(2);
        }
        else
        {
            //short version
            NewPhase()
                            .OnStart(() =>
                            {
                                // Same TunnelsSlow recording as the long path, but with
                                // TunnelsManager's short range, duration and curve.
                                tunnelsAPP = AddSubView(new APPplayrecordedtext("TunnelsSlow").SetDirection(true)) as APPplayrecordedtext;
                                tunnelsAPP.InitialProgress = TunnelsManager.Instance.TunnelsShortStart;
                                tunnelsAPP.Duration = TunnelsManager.Instance.TunnelsShortDuration;
                                tunnelsAPP.FinalProgress = TunnelsManager.Instance.TunnelsShortEnd;
                                tunnelsAPP.PositionCurve = TunnelsManager.Instance.TunnelsShortCurve;
                                tunnelsAPP.StayOnLastFrame = true;
                            })
                            .OnEnd(() =>
                                {

                                })
                            .EndCondition(() =>
                                {
                                    return (tunnelsAPP.finished);
                                });
            //phase stays alive until tunnels finish

            NewPhase()
                .OnStart(() =>
                    {
                        if (tunnelsAPP != null)
                            tunnelsAPP.Kill();

                        // With autoEnd, the whole timeline view is killed here, and the flash,
                        // sound fade and loading sound below never run.
                        if (autoEnd)
                        {
                            Kill();
                            return;
                        }

                        SHGUIview scrambview;
                        scrambview = new SHGUIrect(0, 0, 64, 24, 'w', (char)9608, 2);
                        scrambview.overrideFadeInSpeed = 1000;

                        AddSubView(scrambview);

                        scrambview = new SHGUIscrambrect(0, 0, 64, 24);
                        scrambview.PunchIn(1);
                        // Fade-in speed 2000 here, against 2 in the long version, makes the short
                        // flash's scramble appear almost at once to fit the 0.75 s phase.
                        scrambview.overrideFadeInSpeed = 2000;

                        // Fades the going-in sound from the first phase over 0.3 s. The long path
                        // fades its own long sound at the same rate instead.
                        GoingInTunnelSound.gameObject.AddComponent<AudioFadeOutAndDestroy>().fadeoutTime = 0.3f;
                        TerminalLoadingSound = AudioManager.Instance.PlayClip
                                                    (
                                                        AudioManager.AudioClips["Sounds/Source/R_Terminal_LoadingC"],
                                                        null,
                                                        AudioManager.LoadingSoundVolume,
                                                        AudioManager.Instance.mixerInterfaceLoading,
                                                        128,
                                                        true,
                                                        true,
                                                        false
                                                    );

                        AddSubView(scrambview);
                    })
                .EndAfter(0.75f);
        }
    }

    /// <summary>
    /// Phases in order: an instant blank punch-in, the backward recording with its sound, an
    /// optional 0.75 s filling scramble, and a 0.01 s cleanup that removes the recording and fades
    /// the sound.
    /// </summary>
    void GoingOutTimeline(bool longVersion, bool withScramble = false)
    {
        NewPhase()
            .OnStart(() =>
            {
                SHGUIview scrambview;
                // A blank full-screen rect of spaces in colour '0', punched in at full strength so
                // the screen is covered before the recording starts.
                scrambview = new SHGUIrect(0, 0, 64, 24, '0', (char)32, 2);
                scrambview.overrideFadeInSpeed = 1000;
                scrambview.PunchIn(1f);
                AddSubView(scrambview);
            })
                .EndInstantly();


        // The phase lambdas capture these locals: the recording phase assigns them and the cleanup
        // phase reads them. The fade time is therefore 1 s for the short version and 1.5 s for the
        // long one.
        AudioSource tunnelsOutSound = null;

        float tunnelsOutFadeOutTime = 1f;

        NewPhase()
            .OnStart(() =>
            {
                // Hides the 2D crosshair for the rest of the exit. Nothing in this class turns it
                // back on.
                Crosshair2D.Instance.SetEnabled(false);
                // Fades out the loading sound that the going-in flash started, over 0.3 s.
                AudioManager.Instance.FindObjectAndFade("R_Terminal_LoadingC", 0.3f, 0, true, true);

                if (longVersion)
                {
                    // SetDirection(false) plays the recording in the going-out direction, using
                    // the out ranges and curves from TunnelsManager.
                    tunnelsAPP = AddSubView(new APPplayrecordedtext("TunnelsSlow").SetDirection(false)) as APPplayrecordedtext;
                    tunnelsAPP.InitialProgress = TunnelsManager.Instance.TunnelsOutLongStart;
                    tunnelsAPP.Duration = TunnelsManager.Instance.TunnelsOutLongDuration;
                    tunnelsAPP.FinalProgress = TunnelsManager.Instance.TunnelsOutLongEnd;
                    tunnelsAPP.PositionCurve = TunnelsManager.Instance.TunnelsOutLongCurve;

                    tunnelsOutSound = AudioManager.Instance.PlayClip
                                                (
                                                    AudioManager.AudioClips["GOING_OUT_TUNNEL_LONG"],
                                                    null,
                                                    0.3f,
                                                    AudioManager.Instance.mixerInterfaceLoading,
                                                    128,
                                                    true,
                                                    false,
                                                    false
                                                );

                    tunnelsOutFadeOutTime = 1.5f;
                }
                else
                {
                    tunnelsAPP = AddSubView(new APPplayrecordedtext("TunnelsSlow").SetDirection(false)) as APPplayrecordedtext;
                    tunnelsAPP.InitialProgress = TunnelsManager.Instance.TunnelsOutShortStart;
                    tunnelsAPP.Duration = TunnelsManager.Instance.TunnelsOutShortDuration;
                    tunnelsAPP.FinalProgress = TunnelsManager.Instance.TunnelsOutShortEnd;
                    tunnelsAPP.PositionCurve = TunnelsManager.Instance.TunnelsOutShortCurve;

                    tunnelsOutSound = AudioManager.Instance.PlayClip
                                                (
                                                    AudioManager.AudioClips["GOING_OUT_TUNNEL"],
                                                    null,
                                                    0.1f,
                                                    AudioManager.Instance.mixerInterfaceLoading,
                                                    128,
                                                    true,
                                                    false,
                                                    false
                                                );
                }
            })
            .EndCondition(() =>
                {
                    return (tunnelsAPP.finished);
                });

        // Only with endWithScramble: any earlier hot-switch view is killed before a new filling
        // one is added, so at most one stays attached from here.
        if (withScramble)
            NewPhase()
                .OnStart(() =>
                {
                    if (scrambleView != null)
                        scrambleView.Kill();

                    scrambleView = new AppHotswitch();
                    scrambleView.dontDrawViewsBelow = false;

                    //black it out
                    scrambleView.Scramble.FillGapsWithTransparency = false;
                    scrambleView.IsFilling = true;
                    AddSubView(scrambleView);
                })
                .EndAfter(0.75f);

        NewPhase()
            .OnStart(() =>
            {
                // Removes the recording without a fade-out. The sound, if one was started, fades
                // over the time chosen in the recording phase.
                tunnelsAPP.KillInstant();

                if (tunnelsOutSound != null)
                    AudioManager.Instance.FadeoutAndDestroy(tunnelsOutSound.gameObject, tunnelsOutFadeOutTime);

            })
            .EndAfter(0.01f);
    }

    /// <summary>
    /// Appends a 0.5 s phase that punches in and adds a white full-screen rect. The rect is created
    /// once, when this method runs.
    /// </summary>
    void CreateLongTunnelsIntro()
    {
        SHGUIview whiteRect = new SHGUIrect(0, 0, 64, 24, 'w', (char)9608, 2);

        NewPhase()
                .OnStart(() =>
                {
                    whiteRect.PunchIn(1);
                    AddSubView(whiteRect);
                })
                .OnEnd(() =>
                {
                })
                .EndAfter(0.5f);
    }

    /// <summary>
    /// Fills a scroll console with a boot header, a command line and rows of status text. The
    /// command line carries the current quality level name in lower case and the screen size, so
    /// quality High at 1920x1080 gives "-q -high --extern-only -a -r 1920x1080". Unless
    /// shortVersion is set, a 1 s wait, three prompter lines and two blocks of ten status lines
    /// come first. Seven rounds of four lines each, 28 lines in all, then close it out.
    /// </summary>
    void CreateConsoleAPP(bool shortVersion)
    {
        consoleAPP = new APPscrollconsole();
        AddSubView(consoleAPP);

        consoleAPP.defaultConsoleCallback = () =>
            {
                // Plays the RedTextPunch camera effect whenever the console invokes its default
                // callback.
                Utilities.CameraEffects.CameraEffectsManager.Instance["RedTextPunch"].Play();
            };

        consoleAPP.skippable = false;

        consoleAPP.AddEmptyLine();
        consoleAPP.AddTextToQueue("FarScope(R) piOS v2.1.01p");
        consoleAPP.AddTextToQueue("   (C)Copyright FarScope Corp 1974-1985");
        consoleAPP.AddEmptyLine();

        consoleAPP.AddTextToQueue("C:\\superhot.exe -q -"
            + QualitySettings.names[QualitySettings.GetQualityLevel()].ToLower()
            + " --extern-only -a -r "
            + Screen.width + "x" + Screen.height, 0f, 'w');

        consoleAPP.AddEmptyLine();

        //do not play the simulation on the intro version
        if (!shortVersion)
        {
            consoleAPP.AddWait(1);

            ConsoleString endstring = new ConsoleString();

            endstring.AddLine(@".^w2.^w9.^w2....^w9..^w9^O.....^w9^O....^w9^O...^w4^O....^w3^O...^w9^m2.......^O....^m1.......^O.........^O.......^O......^O.^O.^O.^O.^O.^O.^O.^O.^O.^O.^O............................................................^O.^O.^O.^O.^O.^O.^O.^O.^O.^O.^O.....................................^O.^O.^O.^O.^O.^O.^O.^O.^O.^O.^O............^W2 done."+'\n');

            consoleAPP.AddPrompterToQueueFaster(@".^w2.^w9.^w2....^w9..^w9^O.....^w9^O....^w9^O...^w4^O....^w3^O...^w9^m2.......^O....^m1.......^O.........^O", 0.5f);

            for (int i = 0; i < 5; i++)
            {
                // These status lines pass a delay of 0.1, while the final loop passes 0.05.
                consoleAPP.AddTextToQueue("Crystalizing. Concretizing. Concretizing. Concretizing.", 0.1f);
                consoleAPP.AddTextToQueue("Concretizing. Crystalizing. Crystalizing. Crystalizing.", 0.1f);
            }

            consoleAPP.AddPrompterToQueueFaster(@".^w2.^w9.^w2....^w9..^w9^O.....^w9^O....^w9^O...^w4^O....^w3^O...^w9^m2.......^O....^m1.......^O.........^O", 0.5f);

            for (int i = 0; i < 5; i++)
            {
                consoleAPP.AddTextToQueue("Crystalizing. Concretizing. Concretizing. Concretizing.", 0.1f);
                consoleAPP.AddTextToQueue("Concretizing. Crystalizing. Crystalizing. Crystalizing.", 0.1f);
            }

            consoleAPP.AddPrompterToQueueFaster(@".^w2.^w9.^w2....^w9..^w9^O.....^w9^O....^w9^O...^w4^O....^w3^O...^w9^m2.......^O....^m1.......^O.........^O", 0.5f);
        }

        for (int i = 0; i < 7; i++)
        {
            consoleAPP.AddTextToQueue("Crystalizing. Concretizing. Concretizing. Concretizing.", 0.05f);
            consoleAPP.AddTextToQueue("Concretizing. Crystalizing. Crystalizing. Crystalizing.", 0.05f);
            consoleAPP.AddTextToQueue("Concretizing. Concretizing. Concretizing. Crystalizing.", 0.05f);
            consoleAPP.AddControlCommand("inter:RedTextPunch");
            consoleAPP.AddTextToQueue("Concretizing. Concretizing. Crystalizing. Crystalizing.", 0.05f);
        }

        consoleAPP.overrideFadeOutSpeed = 1;
    }

    /// <summary>
    /// Queues an ASCII art asset line by line, each with the given delay and colour. Centring uses
    /// one left offset taken from the first line's width. On a 64-wide screen, a 20-character first
    /// line gives 32 - 10 = 22 for every line, so lines of other widths align to that first line
    /// rather than each being centred.
    /// </summary>
    protected void AsciiArtLineByLine(APPscrollconsole console, string artname, float lineDelay, char color, bool centered)
    {
        string art = SHGUI.current.GetASCIIartByName(artname);
        string[] lines = art.Split('\n');

        int offx = SHGUI.current.resolutionX / 2 - lines[0].Length / 2;

        for (int i = 0; i < lines.Length; i++)
        {
            if (centered)
                console.AddTextToQueue(lines[i], lineDelay, color, offx);
            else
                console.AddTextToQueue(lines[i], lineDelay, color);
        }
    }
}
