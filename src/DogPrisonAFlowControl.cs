/*
 * Makes the player hold still for a set time, as a step that is ticked until it reports Success.
 * The first tick shows the opening prompt, queues the timed messages and starts the timer.
 * Afterwards, any movement, attack press or large camera turn restarts both with a random prompt.
 * Once the timer passes zero the step succeeds. StopShooting makes one named enemy lose its
 * awareness and alertness.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Utilities;
using UnityEngine;

public class DogPrisonAFlowControl : MonoBehaviour {
  private float timeOut;
  private readonly List<string> standStillTexts;
  private float afterMoveCooldown;

  public void StopShooting() {
    BriraroAiController player = BriraroAiManager.CURRENT.GetEnemy("Andrzej");
    player.IsAware = false;
    player.AlwaysAlert = false;
  }

    public Status StayAWhileAndListen(float time) {
    // The constructor's -1 passes this test, so the first tick starts the sequence; later the
    // timer stops decreasing once below zero because the Success return comes first.
    if (timeOut < -0.5f) {
      TextManager.DisplayQuick(standStillTexts[0], 1.1f);
      PrepareCountDown();
      timeOut = time;
      afterMoveCooldown = 1.2f;
    }

    if (timeOut < 0) {
      return Status.Success;
    }

    if (PlayerActions.CURRENT.GetComponent<PlayerController>().LastFrameMovement.magnitude > 0 || PlayerActions.CURRENT.lastFrameAttackWasPressed || Mathf.Abs(CameraLook.lastFrameXmovement) > 1.5f || Mathf.Abs(CameraLook.lastFrameYmovement) > 1.5f) {
      // The 1.2 cooldown keeps continuous input from restarting the timer on every frame; only
      // input arriving after it lapses restarts it.
      if (afterMoveCooldown < 0) {
        PrepareRandomStandStillText();
        PrepareCountDown();
        timeOut = time;
        afterMoveCooldown = 1.2f;
      }
    }

    // Unscaled time keeps both timers running regardless of the game's time scale.
    timeOut -= Time.unscaledDeltaTime;
    afterMoveCooldown -= Time.unscaledDeltaTime;

    return Status.Running;
  }

  public DogPrisonAFlowControl() {
    timeOut = -1.0f;
    standStillTexts = new List<string>() {
      "stand;still",
      "no",
      "don't;move",
      "sit"
    };

    afterMoveCooldown = 0.2f;
  }

  private void PrepareRandomStandStillText() {
    // Runs before PrepareCountDown in the restart path, so any cancellation here happens before
    // the new messages are queued.
    DelayedInvokeMarshal.Instance.CancelAll();
    TextManager.THIS.Clear();
    DelayedInvokeMarshal.Instance.Enqueue(() => {
      TextManager.DisplayQuick(standStillTexts[UnityEngine.Random.Range(0, standStillTexts.Count)], 1.1f);
    }, 0.01f, true);
  }

  /// <summary>
  /// Queues six messages at delays 3 through 8, one apart.
  /// </summary>
  private void PrepareCountDown() {
    DelayedInvokeMarshal.Instance.Enqueue(() => {
      TextManager.DisplayQuick("v>5", 0.4f);
    },3, true);
    DelayedInvokeMarshal.Instance.Enqueue(() => {
      TextManager.DisplayQuick("v>4", 0.4f);
    },4, true);
    DelayedInvokeMarshal.Instance.Enqueue(() => {
      TextManager.DisplayQuick("v>3", 0.4f);
    },5, true);
    DelayedInvokeMarshal.Instance.Enqueue(() => {
      TextManager.DisplayQuick("v>2", 0.4f);
    },6, true);
    DelayedInvokeMarshal.Instance.Enqueue(() => {
      TextManager.DisplayQuick("v>1", 0.4f);
    },7, true);

    DelayedInvokeMarshal.Instance.Enqueue(() => {
      TextManager.DisplayQuick("", 0.4f);
    },8, true);
  }
}
