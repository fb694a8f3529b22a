/*
 * Builds a level script in Start as an ordered list of LevelTimeline steps: wait for load, show
 * the throwables, face DogLookAt, fade in, then timed texts separated by waits. Player actions are
 * blocked and later released, a listening pause follows, and the script ends by turning replay off
 * and handing over to the flow's ending.
 */
using System;
using UnityEngine;

public class LevelTest77_HackerRoomFlowControlVariantDog1 : LevelTimeline
{
	private void Start()
	{
		base.Init();

		base.WaitForLevelLoad();
		base.Activate(this.StandStillThrowables);
		base.MakePlayerLookAt(this.DogLookAt);
		base.StandardFadeIn(1f);
		base.WaitRealtime(1f);
		base.DisplayText("LevelTest77_HackerRoomFlowControlVariantDog1.01.LET_S_PLAY_ORDERS".T(Array.Empty<string>()), 0.4f, false);
		// Actions stay blocked through the six-second wait after the first text and are released
		// by the false call below.
		base.BlockPlayerActions(true);
		base.WaitRealtime(6f);
		base.DisplayText("LevelTest77_HackerRoomFlowControlVariantDog1.02.MOVE".T(Array.Empty<string>()), 1f, false);
		base.WaitRealtime(1f);
		base.BlockPlayerActions(false);
		base.WaitRealtime(10f);
		base.DisplayText("LevelTest77_HackerRoomFlowControlVariantDog1.03.THAT_S_ENOUGH".T(Array.Empty<string>()), 0.4f, false);
		base.WaitRealtime(3f);
		base.StayAWhileAndListen(9f, true);
		base.WaitRealtime(1f);
		base.DisplayText("LevelTest77_HackerRoomFlowControlVariantDog1.04.GOOD_DOG".T(Array.Empty<string>()), 1.5f, false);
		base.WaitRealtime(2.5f);
		base.DisplayText("LevelTest77_HackerRoomFlowControlVariantDog1.05.REMEMBER".T(Array.Empty<string>()), 1f, false);
		// The flow call is passed as a delegate to ExecuteFunction, not called directly here.
		base.ExecuteFunction(delegate()
		{
			this.flow.HighlightWordSound();
		});
		base.WaitRealtime(1.5f);
		base.DisplayText("LevelTest77_HackerRoomFlowControlVariantDog1.06.WE_ARE_IN_DDDDD_CONTROL".T(Array.Empty<string>()), 0.4f, false);
		base.WaitRealtime(3f);
		base.ExecuteFunction(delegate()
		{
			// Cleared in a step placed before the SuperHotSuperHotEnding action.
			this.flow.EndWithReplay = false;
		});
		base.ImplementedAction(() => this.flow.SuperHotSuperHotEnding());
	}

	public GameObject StandStillThrowables;

	public GameObject DogLookAt;
}
