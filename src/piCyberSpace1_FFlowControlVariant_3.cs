/*
 * Builds a level in Start. It blocks actions, holds the view on LookAt, fades in and shows a
 * figlet "4". Then it removes FallingBlocker and waits for the player to land before the eraser
 * resumes. Three phases clear columns 9 to 11 of the 12-wide server, and each ends when CubeCount
 * drops below its count at phase start. The app named APPmindcopyCopyBrainLeaveConnection then
 * runs and the next level loads.
 */
using UnityEngine;

public class piCyberSpace1_FFlowControlVariant_3 : LevelTimeline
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
		SHGUIanimationtimeline k = new SHGUIanimationtimeline() { KillOnFinish = true };
		k.NewPhase().EndAfter(.75f);
		k.DisplayFigletText("4", 0.3f, 0.25f);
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
		DisplayFigletTextAndDontWait("NOW|IS|THE|TIME", 0.4f, 0.3f);
		ExecuteFunction(() => 
		{
			Crosshair2D.Instance.SetEnabled(false);
		});
		
		BlockPlayerWalking();
		const int ServerWidth = 12;
		
		int initialCubeCount = piCyberSpaceDestructibleBlock.CubeCount;
		
		for(int i=9;i<ServerWidth;i++)
		{	
			// Each phase's lambdas keep their own column number instead of the loop variable.
			int index = i;

			NewPhase()
				.OnStart(()=>
				{
					if(index > 0)
						TutorialManager.CURRENT.RequestTutorialMessage("LEFT CLICK to clear more space", "clearServer_" + index, 0f, 4f);
					else
						TutorialManager.CURRENT.RequestTutorialMessage("LEFT CLICK to clear the server content", "clearServer_" + index, 0f, 1f);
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
			// This loop reaches the final column: for i = 11, i == ServerWidth - 1 holds, so only
			// that column's app is waited for before the named app runs.
			RunSHApp(new APPClearServer(i, ServerWidth), wait: i==ServerWidth-1, kill: true);
			ExecuteFunction(() => 
			{
				Crosshair2D.Instance.SetEnabled(false);
				LevelFlowControl.Instance.ReleasePlayerLookAt();
			});
            Punch();
            BlockPlayerWalking();
		}
		RunSHApp("APPmindcopyCopyBrainLeaveConnection", true, true);
		ImplementedAction(flow.LoadNextLevel);
		
		// The long trailing wait leaves the timeline parked after the load request.
		WaitRealtime(9999999f);
	}

	/// <summary>
	/// Queues the RedTextPunch effect as a step rather than playing it during Start.
	/// </summary>
	void Punch()
	{
		ExecuteFunction(() =>
		{
			Utilities.CameraEffects.CameraEffectsManager.Instance["RedTextPunch"].Play();
		});
	}
}
