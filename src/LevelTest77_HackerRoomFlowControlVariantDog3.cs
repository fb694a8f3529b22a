/*
 * Builds a level script in Start as an ordered list of LevelTimeline steps. It sets up the scene
 * objects, fades in with intro text, then runs thirty-three click-to-continue camera shots under
 * the hacker lighting. After that it restores the dog lighting, teleports the player, spawns
 * enemies, holds the view on them, shows a closing line, removes the enemies and fades out to load
 * the next level.
 */
using System;
using UnityEngine;

public class LevelTest77_HackerRoomFlowControlVariantDog3 : LevelTimeline
{
	private void Start()
	{
		base.Init();
		// Scene setup: the hacker-side objects and lights are turned off, and the dog lights and
		// KrataZamknieta are turned on, before the level-load wait.
		base.Deactivate(this.KrataOtwarta);
		base.Deactivate(this.HackerTextTriggers);
		base.Deactivate(this.directionalLightsHacker);
		base.Activate(this.directionalLightsDog);
		base.Activate(this.KrataZamknieta);
		base.MakePlayerLookAt(this.DogLookAt);
		base.WaitForLevelLoad();
		base.StandardFadeIn(1f);
		base.IntroTextSegway("LevelTest77_HackerRoomFlowControlVariantDog3.01.DDDDDD_YOU_DON_T_SEEM_TO_UNDERSTAND".T(Array.Empty<string>()));
		base.WaitRealtime(3f);
		base.DisplayText("LevelTest77_HackerRoomFlowControlVariantDog3.02.WE_LL_SHOW_YOU_SOMETHING".T(Array.Empty<string>()), 2f, false);
		base.WaitRealtime(3f);
		// Actions stay blocked for the whole camera sequence and are released after the lights are
		// swapped back.
		base.BlockPlayerActions(true);
		base.Interpolator("StaticPunch");
		// The lighting swap sits between the StaticPunch interpolation and the first shot, and it
		// is reversed after the last shot.
		base.Deactivate(this.directionalLightsDog);
		base.Activate(this.directionalLightsHacker);
		// Each call adds a camera swap and a click wait; the empty text adds no DisplayText, so
		// the 2000 delay has no effect here.
		this.ClickThroughPhaseQuarerix(this.CameraDog01, "", 2000f);
		this.ClickThroughPhaseQuarerix(this.CameraDog02, "", 2000f);
		this.ClickThroughPhaseQuarerix(this.CameraDog03, "", 2000f);
		this.ClickThroughPhaseQuarerix(this.CameraDog04, "", 2000f);
		this.ClickThroughPhaseQuarerix(this.CameraDog05, "", 2000f);
		this.ClickThroughPhaseQuarerix(this.CameraDog06, "", 2000f);
		this.ClickThroughPhaseQuarerix(this.CameraDog07, "", 2000f);
		this.ClickThroughPhaseQuarerix(this.CameraDog08, "", 2000f);
		this.ClickThroughPhaseQuarerix(this.CameraDog09, "", 2000f);
		this.ClickThroughPhaseQuarerix(this.CameraDog10, "", 2000f);
		this.ClickThroughPhaseQuarerix(this.CameraDog11, "", 2000f);
		this.ClickThroughPhaseQuarerix(this.CameraDog12, "", 2000f);
		this.ClickThroughPhaseQuarerix(this.CameraDog13, "", 2000f);
		this.ClickThroughPhaseQuarerix(this.CameraDog14, "", 2000f);
		this.ClickThroughPhaseQuarerix(this.CameraDog15, "", 2000f);
		this.ClickThroughPhaseQuarerix(this.CameraDog16, "", 2000f);
		this.ClickThroughPhaseQuarerix(this.CameraDog17, "", 2000f);
		this.ClickThroughPhaseQuarerix(this.CameraDog18, "", 2000f);
		this.ClickThroughPhaseQuarerix(this.CameraDog19, "", 2000f);
		this.ClickThroughPhaseQuarerix(this.CameraDog20, "", 2000f);
		this.ClickThroughPhaseQuarerix(this.CameraDog21, "", 2000f);
		this.ClickThroughPhaseQuarerix(this.CameraDog22, "", 2000f);
		this.ClickThroughPhaseQuarerix(this.CameraDog23, "", 2000f);
		this.ClickThroughPhaseQuarerix(this.CameraDog24, "", 2000f);
		this.ClickThroughPhaseQuarerix(this.CameraDog25, "", 2000f);
		this.ClickThroughPhaseQuarerix(this.CameraDog26, "", 2000f);
		this.ClickThroughPhaseQuarerix(this.CameraDog27, "", 2000f);
		this.ClickThroughPhaseQuarerix(this.CameraDog28, "", 2000f);
		this.ClickThroughPhaseQuarerix(this.CameraDog29, "", 2000f);
		this.ClickThroughPhaseQuarerix(this.CameraDog30, "", 2000f);
		this.ClickThroughPhaseQuarerix(this.CameraDog31, "", 2000f);
		this.ClickThroughPhaseQuarerix(this.CameraDog32, "", 2000f);
		this.ClickThroughPhaseQuarerix(this.CameraDog33, "", 2000f);
		base.Deactivate(this.directionalLightsHacker);
		base.Activate(this.directionalLightsDog);
		base.BlockPlayerActions(false);
		base.ExecuteFunction(delegate()
		{
			// The flow calls are wrapped in delegates for ExecuteFunction rather than called while
			// Start runs.
			this.flow.TeleportPlayer(this.TeleportToDog);
		});
		base.SpawnEnemy(this.DogEnemies);
		base.ExecuteFunction(delegate()
		{
			this.flow.ReturnToStandardCamera();
		});
		base.BlockPlayerActions(false);
		base.ExecuteFunction(delegate()
		{
			// Paired with ReleasePlayerLookAt further down; actions are blocked again half a
			// second later and stay blocked through the closing text.
			this.flow.LockPlayerLookAt(this.DogLookAtEnemies, true, 1f);
		});
		base.WaitRealtime(0.5f);
		base.BlockPlayerActions(true);
		base.WaitRealtime(2f);
		base.DisplayText("LevelTest77_HackerRoomFlowControlVariantDog3.03.DDDD_YOUR_TIME_IS_OVER".T(Array.Empty<string>()), 0.4f, false);
		base.WaitRealtime(3f);
		base.ExecuteFunction(delegate()
		{
			this.flow.ReleasePlayerLookAt();
		});
		base.WaitRealtime(1f);
		base.ExecuteFunction(delegate()
		{
			this.flow.EnemiesDisappearEffect();
		});
		base.Interpolator("FadeToBlack");
		base.WaitRealtime(2f);
		// Ends the script by passing the flow's tunnel level load as a Func<Status> method group.
		base.ImplementedAction(new Func<Status>(this.flow.LoadNextLevelWithTunnels));
	}

	/// <summary>
	/// Adds up to three steps for one shot: a camera swap when cam is set, a text when text is
	/// non-empty, and always a click-to-continue wait.
	/// </summary>
	private void ClickThroughPhaseQuarerix(Camera cam, string text, float textdelay)
	{
		// A null camera skips only the swap; the click wait is still added, so the number of
		// clicks stays the same.
		if (cam != null)
		{
			base.ExecuteFunction(delegate()
			{
				this.flow.ReplaceStandardCamera(cam);
			});
		}
		// Null or empty text queues no DisplayText.
		if (!string.IsNullOrEmpty(text))
		{
			base.DisplayText(text, textdelay, false);
		}
		base.ImplementedAction(() => this.flow.ClickToContinue());
	}

	/// <summary>
	/// Turned on only during the camera sequence; directionalLightsDog is on before and after it.
	/// </summary>
	public GameObject directionalLightsHacker;

	public GameObject directionalLightsDog;

	public GameObject HackerTextTriggers;

	public GameObject KrataZamknieta;

	public GameObject KrataOtwarta;

	public GameObject DogLookAt;

	public Transform DogLookAtEnemies;

	public Transform TeleportToDog;

	public GameObject DogEnemies;

	/// <summary>
	/// CameraDog01 to CameraDog33 are shown one per click in number order; leaving one unset skips
	/// its camera swap.
	/// </summary>
	public Camera CameraDog01;

	public Camera CameraDog02;

	public Camera CameraDog03;

	public Camera CameraDog04;

	public Camera CameraDog05;

	public Camera CameraDog06;

	public Camera CameraDog07;

	public Camera CameraDog08;

	public Camera CameraDog09;

	public Camera CameraDog10;

	public Camera CameraDog11;

	public Camera CameraDog12;

	public Camera CameraDog13;

	public Camera CameraDog14;

	public Camera CameraDog15;

	public Camera CameraDog16;

	public Camera CameraDog17;

	public Camera CameraDog18;

	public Camera CameraDog19;

	public Camera CameraDog20;

	public Camera CameraDog21;

	public Camera CameraDog22;

	public Camera CameraDog23;

	public Camera CameraDog24;

	public Camera CameraDog25;

	public Camera CameraDog26;

	public Camera CameraDog27;

	public Camera CameraDog28;

	public Camera CameraDog29;

	public Camera CameraDog30;

	public Camera CameraDog31;

	public Camera CameraDog32;

	public Camera CameraDog33;
}
