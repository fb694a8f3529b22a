/*
 * Shows an intermission view and then loads a level scene. SetLevelInfo picks the intermission in
 * this order: a forced view wrapped in INTERapp; otherwise a type named by forceInterAppName, the
 * level's interapp, or INTERscramble, created by reflection; INTERmissing if the name resolves to
 * no type. Update starts loading once the intermission reports finished, or when there is none.
 * Mock instances kill themselves instead of loading. The static IsLoadingAlreadyInProgress stops a
 * second load, and each constructor resets it.
 */
using System;
using Utilities.CameraEffects;
using UnityEngine;
using UnityEngine.SceneManagement;

public class APPlaunchlevel : SHGUIview
{
	protected LevelInfo level;

	private bool allowLevelLoad;

	public static bool IsLoadingAlreadyInProgress;

	public bool isMock;

	private INTERapp intermissionApp;

	public string forceInterAppName = "";

	private SHGUIview forcedLoadingView;

	public APPlaunchlevel(LevelInfo Level, SHGUIview forcedLoadingView)
	{
		IsLoadingAlreadyInProgress = false;
		dontDrawViewsBelow = false;
		allowCursorDraw = false;
		this.forcedLoadingView = forcedLoadingView;
		SetLevelInfo(Level);
		TextManager.THIS.Active = false;
		TextManager.THIS.Clear();
		overrideFadeInSpeed = 1f;
	}

	public APPlaunchlevel(LevelInfo Level, string forceInterAppName = "")
	{
		IsLoadingAlreadyInProgress = false;
		dontDrawViewsBelow = false;
		allowCursorDraw = false;
		// This field must be set before SetLevelInfo, which reads it; the other constructor sets
		// forcedLoadingView first for the same reason.
		this.forceInterAppName = forceInterAppName;
		SetLevelInfo(Level);
		TextManager.THIS.Active = false;
		TextManager.THIS.Clear();
		overrideFadeInSpeed = 1f;
	}

	public void SetLevelInfo(LevelInfo L)
	{
		level = L;
		if (forcedLoadingView != null)
		{
			intermissionApp = new INTERapp();
			intermissionApp.AddSubInterApp(forcedLoadingView);
			AddSubView(intermissionApp);
			return;
		}
		string text = ((level != null) ? level.interapp : null);
		if (string.IsNullOrEmpty(text))
		{
			text = "INTERscramble";
		}
		if (!string.IsNullOrEmpty(forceInterAppName))
		{
			text = forceInterAppName;
		}
		Type type = Type.GetType(text);
		if (type != null)
		{
			// If the type is not an INTERapp, the cast yields null, and Update then treats the
			// intermission as finished.
			INTERapp intermissionApp = Activator.CreateInstance(type) as INTERapp;
			this.intermissionApp = intermissionApp;
			AddSubView(this.intermissionApp);
		}
		else
		{
			intermissionApp = new INTERmissing();
			AddSubView(intermissionApp);
		}
	}

	public APPlaunchlevel SetFast()
	{
		if (intermissionApp != null)
		{
			intermissionApp.SetFast();
		}
		return this;
	}

	public APPlaunchlevel SetInstant()
	{
		return this;
	}

	public APPlaunchlevel SetMock()
	{
		isMock = true;
		return this;
	}

	public override void Update()
	{
		base.Update();
		// This check runs before allowLevelLoad is set further down, so loading begins on the
		// Update after the one where the intermission finishes.
		if (allowLevelLoad && level != null && !IsLoadingAlreadyInProgress && !isMock)
		{
			IsLoadingAlreadyInProgress = true;
			LevelSetup.PrepareForLoadingLevel(level);
			LevelSetup.CurrentGameKills = 0;
			// The level info is fetched again by ID and then overwritten with this instance's
			// AdditionalComponent, ID and FlowControl.
			LevelSetup.CurrentLevelInfo = LevelSetup.GetLevelInfoByID(level.ID);
			LevelSetup.CurrentLevelInfo.AdditionalComponent = level.AdditionalComponent;
			LevelSetup.CurrentLevelInfo.ID = level.ID;
			LevelSetup.CurrentLevelInfo.FlowControl = level.FlowControl;
			// The play count resets only when moving to a different scene; reloading the active
			// scene keeps it.
			if (SceneManager.GetActiveScene().name != level.SceneFileName)
			{
				LevelSetup.CurrentLevelPlayCount = 0;
			}
			CameraEffectsManager.Instance["BlackMenuIn"].Play();
			SceneManager.LoadScene(level.SceneFileName);
			Application.backgroundLoadingPriority = ThreadPriority.Low;
		}
		if (intermissionApp == null || intermissionApp.finished)
		{
			allowLevelLoad = true;
			if (isMock)
			{
				Kill();
			}
		}
	}

	public override void OnEnter()
	{
		CameraEffectsManager.Instance["SegwayIn"].Play();
		TextManager.THIS.Active = false;
		TextManager.THIS.Clear();
		base.OnEnter();
	}
}
