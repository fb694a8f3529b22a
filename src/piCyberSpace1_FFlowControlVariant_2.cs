/*
 * Builds a level in Start. It blocks player actions, holds the view on LookAt, fades in and shows
 * a figlet "3". It then removes FallingBlocker and waits for the player to land before turning the
 * eraser back on. Four phases for server columns 6 to 9 each wait until CubeCount drops below its
 * count at phase start, then run a column APPClearServer between two RedTextPunch steps. The level
 * ends with negative gravity, SecondFloor removed, a tunnels app, and the next-level load.
 */
using UnityEngine;

public class piCyberSpace1_FFlowControlVariant_2 : LevelTimeline
{
	public GameObject ServerContent;
	public GameObject FallingBlocker;
	public GameObject LookAt;
	public GameObject SecondFloor;

	void Start()
	{
		Init();

		WaitForLevelLoad();
		BlockPlayerActions();
		ExecuteFunction(() => 
		{
			piCyberSpaceEraser.Instance.enabled = false;
		});
		ExecuteFunction(() => 
		{
			flow.SetMaximumVerticalAngleOfPlayersHead(90);
		});
		MakePlayerLookAt(LookAt);
		ExecuteFunction(() => cyberflow.AsciiFilter());
		ExecuteFunction(() => 
		{
			PlayerController.Instance.gravityModifier = 2f;
		});
		
		
		FadeInWithoutHotswitch();
		
		BlockPlayerActions();
		SHGUIanimationtimeline l = new SHGUIanimationtimeline() { KillOnFinish = true };
		l.NewPhase().EndAfter(.75f);
		l.DisplayFigletText("3", 0.3f, 0.25f);
		BlockPlayerActions();
		ExecuteFunction(() => 
		{
			Crosshair2D.Instance.SetEnabled(false);
		});
		Deactivate(FallingBlocker);
		WaitRealtime(0.1f);
		ImplementedAction(()=> PlayerController.Instance.IsGrounded ? Status.Success : Status.Running);
		Punch();
		ExecuteFunction(() => 
		{
			Utilities.CameraEffects.CameraEffectsManager.Instance["StaticPunch"].Play();
			piCyberSpaceEraser.Instance.enabled = true;
			BlockPlayerLooking(false);
			LevelFlowControl.Instance.ReleasePlayerLookAt();
			SetLocalAmbient.Instance.LocalFogPower = 1.4f;
		});

		WaitRealtime(0.2f);
		DisplayFigletTextAndDontWait("CONTINUE", 0.4f, 0.3f);
		ExecuteFunction(() => 
		{
			Crosshair2D.Instance.SetEnabled(false);
		});
		
		BlockPlayerWalking();
		const int ServerWidth = 12;
		
		int initialCubeCount = piCyberSpaceDestructibleBlock.CubeCount;
		
		for(int i=6;i<10;i++)
		{	
			// This is a per-iteration copy, because the phase lambdas run after the loop has moved
			// i on.
			int index = i;

			NewPhase()
				.OnStart(()=>
				{
					if(index > 0)
						TutorialManager.CURRENT.RequestTutorialMessage("LEFT CLICK to clear more space", "clearServer_" + index, 0f, 4f);
					else
						TutorialManager.CURRENT.RequestTutorialMessage("LEFT CLICK to clear the server content", "clearServer_" + index, 0f, 1f);
					// Every phase's end condition reads this one captured variable, so it is reset
					// at phase start. One destroyed block, whose own Update decrements CubeCount,
					// then ends the phase.
					initialCubeCount = piCyberSpaceDestructibleBlock.CubeCount;
				})
				.EndCondition(()=> piCyberSpaceDestructibleBlock.CubeCount < initialCubeCount)
				.OnEnd(()=> 
				{
					TutorialManager.CURRENT.SetPlayerKnowledge("clearServer_" + index, true);
					TutorialManager.CURRENT.ResetTutorialMessage();
					TextManager.THIS.Clear();
				});
            Punch();
			// Only column 11's app would be waited for, and this loop never reaches it.
			RunSHApp(new APPClearServer(i, ServerWidth), wait: i==ServerWidth-1, kill: true);
			ExecuteFunction(() => 
			{
				Crosshair2D.Instance.SetEnabled(false);
				LevelFlowControl.Instance.ReleasePlayerLookAt();
			});
            Punch();
            BlockPlayerWalking();
		}
		
		ExecuteFunction(() => 
		{
			piCyberSpaceEraser.Instance.enabled = true;
			PlayerActions.CURRENT.ForcedLookSpeed = 10f;
			flow.LockPlayerLookAt(LookAt.transform, true, 0.3f);
		});
		ExecuteFunction(() => 
		{
            // This value is negative, the opposite sign to the 2 set at the start, and it takes
            // effect as SecondFloor is removed two steps later.
            PlayerController.Instance.gravityModifier = -3.5f;
			Utilities.CameraEffects.CameraEffectsManager.Instance["StaticPunch"].Play();
		});
		Deactivate(SecondFloor);
		WaitRealtime(1.5f);
		DisplayFigletTextAndDontWait("ALMOST|MADE|IT", 0.25f, 0.05f);
		ExecuteFunction(() => 
		{
			Crosshair2D.Instance.SetEnabled(false);
		});
		WaitRealtime(1.5f);

		AppTunnelsServer app = new AppTunnelsServer()
		{
			TunnelFileName = "TunnelsServerV4_0",
			TunnelsLength = 3.5f,
		};
		app.overrideFadeInSpeed = float.MaxValue;
		app.InitTimeline();
		RunSHApp(app, true, true);
		ImplementedAction(flow.LoadNextLevel);
		
		// A trailing wait of 9,999,999 seconds (about 116 days) keeps the timeline in a step after
		// the load request instead of letting it run out of steps.
		WaitRealtime(9999999f);
	}

	/// <summary>
	/// Wraps the RedTextPunch camera effect in ExecuteFunction, so it plays when the sequence
	/// reaches this step rather than during Start.
	/// </summary>
	void Punch()
	{
		ExecuteFunction(() =>
		{
			Utilities.CameraEffects.CameraEffectsManager.Instance["RedTextPunch"].Play();
		});
	}
}
