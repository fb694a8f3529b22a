/*
 * Builds one server-clearing stage in Start. With actions blocked and the eraser off, the view is
 * held on LookAt, gravity is set to 2 and a figlet "2" is shown, and then FallingBlocker is
 * removed. Once the player lands, the eraser resumes. Four phases follow, for columns 3 to 6. Each
 * phase ends when CubeCount falls below its value at the start of that phase, and then runs that
 * column's APPClearServer. Afterwards gravity turns negative, SecondFloor is removed, a tunnels
 * app runs and the next level loads.
 */
using UnityEngine;

public partial class piCyberSpace1_FFlowControlVariant_1 : LevelTimeline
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
			// Disabling the eraser component stops its per-frame raycast, so aiming during the
			// intro cannot start breaking blocks.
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
		l.DisplayFigletText("2", 0.3f, 0.25f);
		BlockPlayerActions();
		ExecuteFunction(() => 
		{
			Crosshair2D.Instance.SetEnabled(false);
		});
		Deactivate(FallingBlocker);
		WaitRealtime(0.1f);
		// Returns Running on each check until PlayerController reports grounded, so the following
		// steps wait for the fall that removing FallingBlocker started.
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
		DisplayFigletTextAndDontWait("DO|IT|AGAIN", 0.4f, 0.3f);
		ExecuteFunction(() => 
		{
			Crosshair2D.Instance.SetEnabled(false);
		});
		
		BlockPlayerWalking();
		const int ServerWidth = 12;
		
		int initialCubeCount = piCyberSpaceDestructibleBlock.CubeCount;
		
		for(int i=3;i<7;i++)
		{	
			// The lambdas below run later, and capturing the shared for-variable i would give
			// every phase its final value, 7, so each iteration takes its own copy.
			int index = i;

			NewPhase()
				.OnStart(()=>
				{
					if(index > 0)
						TutorialManager.CURRENT.RequestTutorialMessage("LEFT CLICK to clear more space", "clearServer_" + index, 0f, 4f);
					else
						TutorialManager.CURRENT.RequestTutorialMessage("LEFT CLICK to clear the server content", "clearServer_" + index, 0f, 1f);
					// The count is reset here so that each phase needs a fresh destruction. For
					// example, with 40 cubes at phase start, the phase ends once CubeCount reaches
					// 39.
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
			// Column i out of a 12-wide server. Only the last column's app (i is 11) is waited for;
			// each app is killed when it ends.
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
            PlayerController.Instance.gravityModifier = -3.5f;
			Utilities.CameraEffects.CameraEffectsManager.Instance["StaticPunch"].Play();
		});
		Deactivate(SecondFloor);
		WaitRealtime(1.5f);
		DisplayFigletTextAndDontWait("THEY|WON'T|GIVE|UP|EASILY", 0.25f, 0.05f);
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
		
		WaitRealtime(9999999f);
	}
}
