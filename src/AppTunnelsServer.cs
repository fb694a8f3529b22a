/*
 * Runs a tunnel ride to or from a server node as a phase timeline. A recording named by
 * TunnelFileName plays forward, a mind-copy progress view follows, and then the view either kills
 * itself or plays the recording backward and leaves a black rectangle behind. The public fields
 * must be set before InitTimeline: IsEntrySuccessful is read while phases are built, and the
 * others are read as phases start. The submaster audio channel and the blackness camera are
 * switched off on the way in and back on at the end of the way out.
 */
using UnityEngine;

using System.Collections.Generic;

public class AppTunnelsServer : SHGUIanimationtimeline
{
    SHGUIview tunnelsAPP;
    APPcarpets glitchView;
    APPingamepopup popupView;
    SHGUIglowtext popupText;
    APPingamepopup popupDraggingOutView;
    AppHotswitch scrambleView;

    AudioSource fakeLoadingSound = null;

    APPscrollconsole consoleAPP;

    bool autoEnd = false;

    public bool IsEntrySuccessful = false;

    public string FirstPopupContent = "";

    public string SecondPopupContent = "";

    public bool IsFirst = false;

    public float MaxBrainCopyProgress = 1;

    public string TunnelFileName = "";
    public float TunnelsLength = 3;

    /// <summary>
    /// Only sets autoEnd. No phases exist until InitTimeline is called.
    /// </summary>
    public AppTunnelsServer()
    {
        autoEnd = true;
    }

    /// <summary>
    /// Resets the phase counter and skip target, then appends either the full going-in timeline,
    /// which may itself append the going-out phases, or only the going-out phases. findNodes
    /// controls whether the terminal loop sound is faded.
    /// </summary>
    public void InitTimeline(bool goingIn = true, bool findNodes = true)
    {
        allowQuitting = false;
        allowSkipping = false;

        //clear the timeline
        phase = 0;
        SkipToPhase = -9;

        if (goingIn)
        {
            GoingInTimeline();
        }
        else
        {
            GoingOutTimeline();
        }
        if (findNodes) AudioManager.Instance.FindObjectAndFade("terminal_loop", 5, 0, true, true);
    }


    AudioSource PyramidTunnelsInStartSound;
    AudioSource PyramidTunnelsOutStartSound;
    void GoingInTimeline()
    {
        // Called while the timeline is being built, before any phase starts.
        PunchIn(1);

        NewPhase()
                .OnStart(() =>
                {
                    scrambleView = new AppHotswitch();
                    scrambleView.dontDrawViewsBelow = false;
                    // An empty, non-filling scramble (Fill 0) is attached now so the going-out
                    // timeline can kill it and replace it with a filling one.
                    scrambleView.IsFilling = false;

                    scrambleView.Scramble.FillGapsWithTransparency = false;
                    scrambleView.Scramble.Fill = 0;
                    AddSubView(scrambleView);

                    CameraManager.Instance.BlacknessCamera.enabled = false;

                    //important: fade out submaster channel
                    AudioManager.Instance.AudioFadeOutSubmasterChannel();
                    
                    //pyramid tunnels start sound
                   PyramidTunnelsInStartSound = AudioManager.Instance.PlayClip
                                            (
                                                AudioManager.AudioClips["PyramidTunnelsInStart"],
                                                null,
                                                0.06f,
                                                AudioManager.Instance.mixerInterfaceSFX,
                                                128,
                                                false,
                                                false,
                                                true
                                            );
                    PyramidTunnelsInStartSound.gameObject.AddComponent<RandomizePitchOnStart>().PitchRandomization = 0.2f;
                })
                .EndInstantly();

        NewPhase()
                .OnStart(() =>
                {
                    tunnelsAPP = AddSubView(new APPplayrecordedtext(TunnelFileName).SetDirection(true));
                    APPplayrecordedtext app = (tunnelsAPP as APPplayrecordedtext);
                    app.StayOnLastFrame = true;
                    app.Duration = TunnelsLength;
                    // Plays the recording from 0.029 to 0.966 of its length over TunnelsLength
                    // seconds. The exit starts from the same 0.966 point, so the two rides meet.
                    app.InitialProgress = 0.029f;
                    app.FinalProgress = 0.966f;
                })
                .OnEnd(() =>
                    {
                        PyramidTunnelsInStartSound.gameObject.AddComponent<AudioFadeOutAndDestroy>().fadeoutTime = 0.5f;

                        // spamCloud may be null, hence the check before its views are killed.
                        if (spamCloud != null)
                            for (int i = 0; i < spamCloud.Count; i++)
                            {
                                spamCloud[i].Kill();
                            }
                    })
                .EndCondition(() =>
                    {
                        return (((APPplayrecordedtext)tunnelsAPP).finished);
                    });


        // Captured by two phases: the first creates the progress view, and the second waits until
        // that view sets remove.
        APPmindcopyprogress mcp = null;
        // Shows mind-copy progress, capped by MaxBrainCopyProgress, for a fixed 3.5 s. The next
        // phase then waits with no time limit until the view's remove flag is true.
        NewPhase()
                .OnStart(() =>
                    {
                        mcp = new APPmindcopyprogress(IsFirst, MaxBrainCopyProgress);
                        AddSubView(mcp);
                    })
                    .OnRedraw(() =>
                        {
                        })
                    .EndAfter(3.5f)
                    .OnEnd(() =>
                        {
                        });

        NewPhase()
                .OnStart(() =>
                    {

                    })
                        .OnRedraw(() =>
                            {
                            })
                            .EndCondition(() =>
                                {
                                    return (mcp.remove == true);
                                });


        // Decided when the timeline is built, not when it runs. A successful entry ends with a
        // phase that kills this view; otherwise the exit phases follow the progress view.
        if (!IsEntrySuccessful)
        {
            GoingOutTimeline();
        }
        else
        {
            NewPhase()
                    .OnStart(() =>
                        {
                            Kill();
                        });
        }
    }

    /// <summary>
    /// Three phases: the backward recording with its sound and the removal of leftover popups and
    /// spam views; an instant swap to a filling scramble with the submaster channel faded back in;
    /// and a final phase that cleans up, kills this view and leaves a black rect behind.
    /// </summary>
    void GoingOutTimeline()
    {
        NewPhase()
                .OnStart(() =>
                {
                    PyramidTunnelsOutStartSound = AudioManager.Instance.PlayClip
                                                (
                                                    AudioManager.AudioClips["PyramidTunnelsOutStart"],
                                                    null,
                                                    0.1f,
                                                    AudioManager.Instance.mixerInterfaceSFX,
                                                    128,
                                                    false,
                                                    false,
                                                    true
                                                );

                    if (glitchView != null) glitchView.KillInstant();

                    if (popupView != null)
                        popupView.Kill();

                    if (popupText != null)
                        popupText.Kill();

                    if (spamCloud != null)
                        foreach (SHGUIMoveView sv in spamCloud)
                        {
                            sv.Kill();
                        }

                    //play glitch sound once
                    Utilities.CameraEffects.CameraEffectsManager.Instance["RedTextPunch"].Play();

                    // Plays from 0.966 back to 0.05 over 0.55 of TunnelsLength, without looping.
                    // With the default 3 s, that is 1.65 s.
                    tunnelsAPP = AddSubView(new APPplayrecordedtext(TunnelFileName).SetDirection(false));

                    // A MaxValue fade-in speed shows the exit recording at once, with no fade.
                    tunnelsAPP.overrideFadeInSpeed = float.MaxValue;
                    
                    
                    (tunnelsAPP as APPplayrecordedtext).Duration = TunnelsLength*0.55f;
                    (tunnelsAPP as APPplayrecordedtext).StayOnLastFrame = true;
                    (tunnelsAPP as APPplayrecordedtext).loop = false;
                    (tunnelsAPP as APPplayrecordedtext).FinalProgress = 0.05f;
                    (tunnelsAPP as APPplayrecordedtext).InitialProgress = 0.966f;
                })
                .EndCondition(() =>
                    {
                        return (((APPplayrecordedtext)tunnelsAPP).finished);
                    });

        NewPhase()
                .OnStart(() =>
                {
                    if (scrambleView != null)
                        scrambleView.Kill();

                    scrambleView = new AppHotswitch();
                    scrambleView.dontDrawViewsBelow = false;

                    scrambleView.Scramble.FillGapsWithTransparency = false;

                    scrambleView.IsFilling = true;
                    AddSubView(scrambleView);
                    AudioManager.Instance.AudioFadeInSubmasterChannel();
                })
                .EndInstantly();

        NewPhase()
            .OnStart(() =>
            {
                if (popupDraggingOutView != null)
                    popupView.Kill();

                if (popupDraggingOutView != null)
                    tunnelsAPP.Kill();

                if (scrambleView != null)
                    scrambleView.KillInstant();

                if (popupText != null)
                    popupText.Kill();

                //fade out tunnelsout sound
                PyramidTunnelsOutStartSound.gameObject.AddComponent<AudioFadeOutAndDestroy>().fadeoutTime = 1;

                // This view is killed before the black overlay is built. The lambda keeps running
                // after Kill returns, so the overlay and the camera change below still take
                // effect.
                Kill();

                SHGUItempview blackOut = new SHGUItempview(0.1f);

                // A full-screen rect sized from the current resolution, placed inside a temporary
                // view added at the bottom of SHGUI's views, so other views sit above it.
                blackBgRect = new SHGUIrect(0, 0, SHGUI.current.resolutionX, SHGUI.current.resolutionY, '0', (char)9608, 2);
                blackBgRect.PunchIn(1);

                blackOut.AddSubView(blackBgRect);
                SHGUI.current.AddViewAtBottom(blackOut);

                //enable blackness camera
                CameraManager.Instance.BlacknessCamera.enabled = true;
            });
    }

    List<SHGUIMoveView> spamCloud;

    SHGUIview overlayText;
    SHGUIrect blackBgRect;
}
