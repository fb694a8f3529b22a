/*
 * Runs the server-clearing variant as a queued timeline. The player starts with the gravity
 * modifier at 2, and the timeline waits until they are grounded. Then four rounds each show a
 * tutorial hint, run a clear-server app and end once a destructible block is gone. Afterwards the
 * look is locked on LookAt, the gravity modifier turns negative, the second floor is removed and a
 * tunnel app is awaited before the next level loads. The rounds' start and end handlers share one
 * cube-count baseline.
 */
using UnityEngine;
 
using Assets.Scripts;
using Assets.Scripts.Utilities;

public class piCyberSpace1_FFlowControlVariant_0 : LevelTimeline
{
    public GameObject ServerContent;

    /// <summary>
    /// Removed after fade-in; the next steps wait 0.1 s and then wait until the player is grounded.
    /// </summary>
    public GameObject FallingBlocker;

    public GameObject LookAt;

    /// <summary>
    /// Removed after the four clearing rounds, right after the gravity modifier becomes negative.
    /// </summary>
    public GameObject SecondFloor;

    private void Start()
    {
        Init();
        WaitForLevelLoad();

        BlockPlayerActions();

        ExecuteFunction(delegate
        {
            // [!] prevent playing fake ending with ESC abuse
            piCyberSpaceEraser.Instance.enabled = false;
        });
        // [!] punch removed since everyting is rotated 
        ExecuteFunction(delegate { flow.SetMaximumVerticalAngleOfPlayersHead(90f); });

        MakePlayerLookAt(LookAt);

        ExecuteFunction(cyberflow.AsciiFilter);
        ExecuteFunction(delegate
        {
            PlayerController.Instance.gravityModifier = 2.0f;
        });
        FadeInWithoutHotswitch();

        BlockPlayerActions();

        SHGUIanimationtimeline cyberflowIntroTimeline = new SHGUIanimationtimeline();
        cyberflowIntroTimeline.KillOnFinish = true;

        SHGUIanimationphase cyberflowIntroTimelineLast = cyberflowIntroTimeline.NewPhase();

        cyberflowIntroTimelineLast.EndAfter(0.75f);

        BlockPlayerActions(block: true);
        ExecuteFunction(delegate
        {
            // Disabling Crosshair
            Crosshair2D.Instance.SetEnabled(value: false);
        });

        // Resetting falling stive

        Deactivate(FallingBlocker);
        WaitRealtime(0.1f);
        // Returns Running while the player is not grounded and Success once they are, holding the
        // landing steps below until landing.
        ImplementedAction(() =>
        {
            return PlayerController.Instance.IsGrounded ? Status.Success : Status.Running;
        });

        Punch();
        ExecuteFunction(delegate
        {
            Utilities.CameraEffects.CameraEffectsManager.Instance["StaticPunch"].Play();
            // [!] allowing again, since fall animation is done
            piCyberSpaceEraser.Instance.enabled = true;

            BlockPlayerLooking(false);

            LevelFlowControl.Instance.ReleasePlayerLookAt();

            SetLocalAmbient.Instance.LocalFogPower = 1.4f;

        });

        WaitRealtime(0.2f);

        DisplayFigletTextAndDontWait("CLEAR|THE|SERVER", 0.4f, 0.3f, clearAferwards: true, font: FigletFontType.Banner3);
        ExecuteFunction(delegate
        {
            // Disabling Crosshair
            Crosshair2D.Instance.SetEnabled(value: false);
        });

        BlockPlayerWalking(true);

        // cubeAmount is passed to every APPClearServer; the loop runs four rounds, so i goes from
        // 0 to 3.
        int cubeAmount = 12;
        // Baseline for the block counter; shared by all rounds and overwritten at each round's
        // start.
        int initialCubeCount = piCyberSpaceDestructibleBlock.CubeCount;
        for (int i = 0; i < 4; ++i)
        {
            // Capturing
            int index = i;
            // index is a per-iteration copy because a C# for-loop variable is one variable for the
            // whole loop; handlers reading i would all see 4 after the loop. With the copy, round
            // 0 uses the key clearServer_0, and so on.
            NewPhase().OnStart(delegate
            {
                if (index > 0)
                {
                    // Round 0 shows its own hint for 1 s, and later rounds show a different hint
                    // for 4 s; each round uses its own clearServer_ key, so each is marked learned
                    // separately.
                    TutorialManager.CURRENT.RequestTutorialMessage("LEFT CLICK to clear more space", "clearServer_" + index.ToString(), 0f, 4f);
                }
                else
                {
                    TutorialManager.CURRENT.RequestTutorialMessage("LEFT CLICK to clear the server content", "clearServer_" + index.ToString(), 0f, 1f);
                }

                // reset cube count
                initialCubeCount = piCyberSpaceDestructibleBlock.CubeCount;
            }).EndCondition(delegate
            {
                // Ends as soon as the count falls below the value recorded at this round's start;
                // for example, a start of 20 ends the round at 19 or lower.
                return piCyberSpaceDestructibleBlock.CubeCount < initialCubeCount;
            }).OnEnd(delegate
            {
                TutorialManager.CURRENT.SetPlayerKnowledge("clearServer_" + index.ToString(), learned: true);
                TutorialManager.CURRENT.ResetTutorialMessage();

                TextManager.THIS.Clear();
            });

            // Punch on each next cube menu
            Punch();

            // Each round launches APPClearServer with its round number (0 to 3) and cubeAmount 12,
            // with kill set.
            RunSHApp(new APPClearServer(i, cubeAmount), wait: i == cubeAmount - 1, kill: true);

            ExecuteFunction(delegate
            {
                // Disabling Crosshair
                Crosshair2D.Instance.SetEnabled(value: false);
                LevelFlowControl.Instance.ReleasePlayerLookAt();
            });
            Punch();

            BlockPlayerWalking();
        }


        ExecuteFunction(delegate
        {
            piCyberSpaceEraser.Instance.enabled = true;
            // Sets the forced look speed to 10, then locks the view onto LookAt from the current
            // rotation with 0.3 as the last argument.
            PlayerActions.CURRENT.ForcedLookSpeed = 10;
            flow.LockPlayerLookAt(LookAt.transform, fromCurrentRotation: true, 0.3f);
        });

        ExecuteFunction(delegate
        {
            // The sign flips from the earlier 2.0 to -3.5, and the second floor is removed right
            // after.
            PlayerController.Instance.gravityModifier = -3.5f;
            Utilities.CameraEffects.CameraEffectsManager.Instance["StaticPunch"].Play();
        });

        Deactivate(SecondFloor);
        WaitRealtime(1.5f);

        DisplayFigletTextAndDontWait("THEY|ARE|HACKING|YOU|OUT", 0.25f, 0.05f, clearAferwards: true, font: FigletFontType.Banner3);

        ExecuteFunction(delegate
        {
            // Disabling Crosshair
            Crosshair2D.Instance.SetEnabled(value: false);
        });

        WaitRealtime(1.5f);

        AppTunnelsServer tunnels = new AppTunnelsServer();
        // The tunnel data file and length are set before InitTimeline, which is called with
        // findNodes false.
        tunnels.TunnelFileName = "TunnelsServerV4_0";
        tunnels.TunnelsLength = 3.5f;

        // Do not start punch at all
        tunnels.overrideFadeInSpeed = float.MaxValue;
        tunnels.InitTimeline(findNodes: false);
        

        RunSHApp(tunnels, wait: true, kill: true);
        ImplementedAction(flow.LoadNextLevel);

        // A long real-time wait that keeps this timeline from moving past the level load, like the
        // long Wait in the cage variant.
        WaitRealtime(9999999);
    }

    /// <summary>
    /// Queues a step that plays the RedTextPunch camera effect; it runs once on landing and twice
    /// in each clearing round.
    /// </summary>
    private void Punch()
    {
        ExecuteFunction(delegate
        {
            Utilities.CameraEffects.CameraEffectsManager.Instance["RedTextPunch"].Play();
        });
    }
}
