/*
 * Holds per-frame checks and helpers for the client church sequence. Methods returning Status give
 * Running until their condition holds and Success then. Player control is split:
 * LockAllPlayerControls turns off movement and caches every CameraLook with sensitivity forced to
 * 1, while UnlockWalking and UnlockLooking restore the two halves, the latter only for cached
 * cameras. Other members drive the terminal app, a trigger-scrubbed disconnect effect, a scripted
 * walk along waypoints, staggered TV screens and a disappearing effect.
 */
using InputSystem;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Utilities.CameraEffects;
using PlayMode = Utilities.CameraEffects.PlayMode;

public class ClientChurchFlowControl : MonoBehaviour
{
    /// <summary>
    /// Never set in this class; RunTerminalIntro returns Success only after it becomes true.
    /// </summary>
    public bool TerminalIntroFinished;

    public bool CloseToTeminalATM;

    private float accumulatedWalking;

    private CameraLook[] cameraLooks = new CameraLook[0];

    public Material TVScreen;

    float videoTestingProgress = 1f;
    float videoTestingProgressTarget = 1f;

    /// <summary>
    /// Launches the terminal app whenever no interactable view exists, clearing and disabling the
    /// text manager first, and reports Running; while a view exists it waits for
    /// TerminalIntroFinished.
    /// </summary>
    public Status RunTerminalIntro()
    {
        if (SHGUI.current.GetInteractableView() == null)
        {
            TextManager.THIS.Clear();
            TextManager.THIS.Active = false;
            SHGUI.current.TurnBackgroundOn(true);
            SHGUI.current.LaunchAppByName("APPClientChurch");
            return Status.Running;
        }
        if (TerminalIntroFinished)
        {
            return Status.Success;
        }
        return Status.Running;
    }

    public void LockAllPlayerControls()
    {

        PlayerActions.CURRENT.GetComponent<PlayerController>().PlayerControlled = false;
        // Fills the cache only while it is empty, so later calls reuse the first set of CameraLook
        // objects found.
        if (!cameraLooks.Any())
        {
            cameraLooks = FindObjectsOfType<CameraLook>();
        }

        foreach (var cameraLook in cameraLooks)
        {
            cameraLook.sensitivityX = 1f;
            cameraLook.sensitivityY = 1f;
        }
    }

    public void UnlockWalking()
    {
        PlayerActions.CURRENT.GetComponent<PlayerController>().PlayerControlled = true;
    }

    /// <summary>
    /// Acts only on cameras cached by LockAllPlayerControls; before that first call the array is
    /// empty and nothing changes.
    /// </summary>
    public void UnlockLooking()
    {
        foreach (var cameraLook in cameraLooks)
        {
            cameraLook.sensitivityX = cameraLook.originalSensitivityX;
            cameraLook.sensitivityY = cameraLook.originalSensitivityY;
        }
    }

    public void TeleportPlayer(Transform target)
    {
        PlayerActions.InstantTeleport(target);
    }

    public void TurnOffBackground()
    {
        SHGUI.current.TurnBackgroundOff(false);
    }

    public void TurnOnBackground()
    {
        SHGUI.current.TurnBackgroundOn(true);
    }

    public Status WalkingTest(float threshold)
    {
        // Plays the reaction and two effects, then clears the flag so the next call does not
        // succeed again on the same trigger.
        if (CloseToTeminalATM)
        {
            PlayerActions.ShakeGlowReaction();
            CameraEffectsManager.Instance["TextPunch"].Play(PlayMode.Reversed, 2f);
            CameraEffectsManager.Instance["Chroma"].Play(PlayMode.Normal, 2f);
            CloseToTeminalATM = false;
            return Status.Success;
        }
        else
        {
            // While not near the terminal, the last frame's movement length is added to
            // accumulatedWalking.
            accumulatedWalking += PlayerActions.CURRENT.GetComponent<PlayerController>().LastFrameMovement.magnitude;
        }

        accumulatedWalking += PlayerActions.CURRENT.GetComponent<PlayerController>().LastFrameMovement.magnitude;

        return Status.Running;
    }

    public Status VideoTesting()
    {
        // Starting the effect reversed with TimeScale 0 keeps it still, so its Time can be set by
        // hand below.
        if (CameraEffectsManager.Instance["RegularDisconnect"].State != InterpolatorState.Playing)
        {
            CameraEffectsManager.Instance["RegularDisconnect"].TimeScale = 0f;
            CameraEffectsManager.Instance["RegularDisconnect"].Play(PlayMode.Reversed);
        }

        if ((SHInput.general.GetInput().skipButton & SkipType.RightTrigger) > 0)
        {
            // Each call that sees the right trigger bit lowers the target by 0.22; the target
            // itself is never clamped.
            videoTestingProgressTarget -= 0.22f;
        }

        // Moves progress a tenth of the way to the target per call: from 1 with target 0.78, the
        // next value is 0.978.
        videoTestingProgress += (videoTestingProgressTarget - videoTestingProgress) / 10f;

        // Progress only approaches its target, so four decrements (target 0.12) never finish while
        // five (target -0.1) do. On finish TimeScale is set back to 1 and the effect stops;
        // neither field is reset.
        if (videoTestingProgress <= 0.07f)
        {
            CameraEffectsManager.Instance["RegularDisconnect"].TimeScale = 1f;
            CameraEffectsManager.Instance["RegularDisconnect"].Stop();
            return Status.Success;
        }
        else
        {
            videoTestingProgress = Mathf.Clamp(videoTestingProgress, 0.07f, 1f);
            Debug.Log(videoTestingProgress);
            CameraEffectsManager.Instance["RegularDisconnect"].Time = videoTestingProgress;
            return Status.Running;
        }
        
    }

    /// <summary>
    /// Waypoints still to visit, filled from the children of the first waypoints transform and
    /// emptied as each is reached.
    /// </summary>
    private List<Transform> pathway = new List<Transform> ();

    private List<Transform> lookats = new List<Transform>();

    private float lookAtTimeout = 4f;

    public float WalkingSpeed = 1.5f;

    /// <summary>
    /// Moves the player along the waypoints by setting MovementOffset each call. Requires waypoints
    /// to have at least one child, or pathway[0] throws; the argument is read only while pathway is
    /// empty.
    /// </summary>
    public Status TakeOverControl(Transform waypoints)
    {
        
        if (pathway.Count == 0)
        {
            for (int i = 0; i < waypoints.childCount; i++)
            {
                pathway.Add(waypoints.GetChild(i));
            }
        }

        if (lookAtTimeout <= 0f && lookats.Count > 1)
        {
            lookAtTimeout = 5f;
        }

        lookAtTimeout -= Time.deltaTime;


        var camera = PlayerActions.CURRENT.gameObject.transform;
        var waypoint = pathway[0];
        // lookAt is the waypoint after the current one, or the current one when it is the last.
        var lookAt = pathway[0];

        if (pathway.Count > 1)
        {
            lookAt = pathway[1];
        }

        // Both points are raised 1.6 before being compared with the player's transform position.
        var currentLook = lookAt.position;
        currentLook.y += 1.6f;
        var currentTarget = waypoint.position;
        currentTarget.y += 1.6f;
        
        var distance = Vector3.Distance(currentTarget, camera.position);
        var towardsTheTarget = camera.position - currentTarget;

        
        // Within 0.25 of the waypoint, 5% of the player-minus-lookAt vector is blended in before
        // normalizing.
        if (distance < 0.25f)
        {
            towardsTheTarget *= 0.95f;

            towardsTheTarget += (camera.position - currentLook) * 0.05f;
        }


        towardsTheTarget.Normalize();



        // Speed swings a quarter either side of WalkingSpeed: with the default 1.5 the per-second
        // length runs from 1.25 to 1.75.
        towardsTheTarget *= Time.deltaTime * (WalkingSpeed - Mathf.Sin(Time.realtimeSinceStartup) / 4f);

        // Under 0.15 the waypoint is dropped; this call still uses the vector computed for it
        // unless the path is now empty.
        if (distance < 0.15f)
        {
            pathway.Remove(waypoint);
        }

        // With the last waypoint gone the offset is zeroed so the player is no longer pushed, and
        // Success is returned.
        if (pathway.Count == 0)
        {
            PlayerActions.CURRENT.GetComponent<PlayerController>().MovementOffset = Vector3.zero;
            return Status.Success;
        }

        PlayerActions.CURRENT.GetComponent<PlayerController>().MovementOffset = towardsTheTarget;

        return Status.Running;
    }

    public Status WaitForInput()
    {
        // Set again on every call until the right trigger bit is seen, then cleared.
        TextManager.SetSubtitle("click to take over the control", true, true);
        if ((SHInput.general.GetInput().skipButton & SkipType.RightTrigger) > 0)
        {
            TextManager.SetSubtitle("", true, true);
            return Status.Success;
        }

        return Status.Running;
    }

    public Status WaitForExecution(PejAiBody enemy)
    {
        if (!enemy.beingKilled)
        {
            return Status.Running;
        }
        else
        {
            return Status.Success;
        }
    }

    public void TurnTVsOn()
    {
        float delay = 0f;
        var monitors = FindObjectsOfType<MonitorScreen>();
        
        foreach(var monitor in monitors)
        {
            // Only monitors with a delay above 9999 are reassigned, but delay grows by 0.1 for
            // every monitor: with three monitors where only the second has a set delay, the first
            // gets 0 and the third 0.2.
            if (monitor.delay > 9999f)
            {
                monitor.delay = delay;
            }
            monitor.activated = false;
            delay += 0.1f;
            monitor.tvMat = TVScreen;
        }
    }

    Vector3 DisapperaingStartPosition = Vector3.zero;

    /// <summary>
    /// Moves target to the player's position and raises the static ClientBlock.EffectRunning flag.
    /// </summary>
    public void StartDisappearing(Transform target)
    {
        target.position = PlayerController.Instance.transform.position;
        ClientBlock.EffectRunning = true;
    }
}
