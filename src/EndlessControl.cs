/*
 * Runs one endless-mode arena from the player's first step to the post-game summary. Start loads
 * the modifier list from the GameData XML, hooks up the death and upload events, and gathers the
 * arenas that are still locked. Update then drives a small state machine. In Game it watches for
 * the player's death, advances the timed or race rules through OtherModesUpdate, and announces
 * unlocks whenever the kill total changes. After ShowEndlessSummary it switches to Summary, where
 * Escape returns to the menu and Enter restarts. endlessTime is shared by the timed countdown, the
 * race stopwatch and the summary record, and the Modifiers state is a prompter console that
 * toggles GameplayModifiers flags by id and saves them.
 */
using InputSystem;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using UnityEngine;
using Assets.Scripts.Utilities;
using Assets.Scripts.Utilities.Replays;
using Utilities.CameraEffects;

public class EndlessControl : MonoBehaviour
{
    //CURRENT MODES:
    //standart - 0
    //timed - 1
    //race - 2

    public enum EndlessMode
    {
        Standard,
        TimedLimited,
        RaceToKillCount
    }

    public enum EndlessControlState
    {
        Summary,
        Game,
        Modifiers
    }

    public EndlessMode CurrentMode;
    /// <summary>
    /// Countdown length in seconds for timed mode on game time, which slows with the game;
    /// realTimedModeTime is used instead when isTimedRealTime is set.
    /// </summary>
    public float timedModeTime = 20f;
    public float realTimedModeTime = 60f;
    public int raceToKillCount = 20;

    /// <summary>
    /// Shared clock: it counts down from the chosen length in TimedLimited, counts up from zero in
    /// RaceToKillCount, and is copied into the summary as the recorded time.
    /// </summary>
    private float endlessTime = 30f;
    /// <summary>
    /// Makes both clocks use unscaled time and timed mode use the real-time length; the value is
    /// also forwarded to the summary app.
    /// </summary>
    public bool isTimedRealTime = false;
    private bool isTimed = false;
    /// <summary>
    /// Set only by the race branch of OtherModesUpdate when the kill target is reached; it gates
    /// the race best time and feeds the summary's failed flag.
    /// </summary>
    private bool raceCompleted = false;
    private int currentKillCount = 0;
    private bool timerStarted = false;

    private List<string> ModifiersUnlockedInCurrentGame = new List<string>();
    private List<string> NextUnlockableModifiers = new List<string>();
    /// <summary>
    /// Endless levels that could still unlock during this run. Update polls them for a cleared
    /// isLocked, and SetupNextUnlock rebuilds the list after each unlock.
    /// </summary>
    private List<LevelInfo> NextUnlockableEndless = new List<LevelInfo>();

    public EndlessControlState state;
    private Camera SummaryCamera;
    private Vector3 SummaryCameraOriginalPos;
    private int NextUnlockAt = 0;
    private bool ShowNextUnlockOnSummary = false;
    /// <summary>
    /// These two stay set once an arena or a mode unlocks during the run, and they are passed to
    /// the summary app.
    /// </summary>
    private bool ShowNextEndlessOnSummary = false;
    private bool ShowNextEndlessModeOnSummary = false;
    private bool EndlessUnlocked = false;
    private bool EndlessModeUnlocked = false;
    /// <summary>
    /// Created once by ShowEndlessSummary; the null check stops a second call, from the upload
    /// event, from adding another summary view.
    /// </summary>
    private APPendlesssummary summaryApp = null;
    /// <summary>
    /// Last seen value of LevelSetup.CurrentGameKills, so the unlock scan runs only on frames where
    /// the kill total changed.
    /// </summary>
    private int levelKillCount = 0;
    /// <summary>
    /// Race mode's enemy count from the previous frame; a drop in this count is read as kills.
    /// </summary>
    private int enemyCountLastFrame = 0;
    /// <summary>
    /// Frame countdown for ShowActiveModifiers. It starts at 1 and is decremented on every
    /// Game-state frame, so it reaches 0 on the second such frame, fires once, and then keeps going
    /// negative.
    /// </summary>
    private int counter = 1;
    /// <summary>
    /// Guards the time's-up ending so the player is killed only once after the countdown passes
    /// zero.
    /// </summary>
    private bool endingDisplayed = false;

    /// <summary>
    /// Static Mod elements from GameData, shared by every instance and filled once, because
    /// LoadGameData returns early when this is already set.
    /// </summary>
    public static List<XElement> MODS;

    /// <summary>
    /// 
    /// Called at the start of the scene, and loads endless mode data, puts endless mode in correct state and sets up the summary camera.
    /// 
    /// </summary>
    private void Start()
    {
        name = "EndlessControl";

        // Must run before anything that reads MODS, such as ShowActiveModifiers on the second
        // frame and the modifiers console.
        LoadGameData();

        state = EndlessControlState.Game;

        SummaryCamera = GameObject.Find("SummaryCamera").GetComponent<Camera>();
        // The starting position is kept so the summary bobbing in Update is an offset from it
        // rather than an accumulating drift.
        SummaryCameraOriginalPos = SummaryCamera.transform.position;
        if (SummaryCamera != null) SummaryCamera.enabled = false;

        PrepareEndlessMode();

        LevelSetup.CurrentLevelInfo.LoadLevelKillInfo();

        SetupNextUnlock();

        LevelSetup.newEndlessUnlocked = false;

        // A finished upload also opens the summary; the summaryApp null check keeps this from
        // creating a second view.
        KillstagramController.Instance.UploadFinished += ShowEndlessSummary;
    }

    /// <summary>
    ///
    /// Gets the list of unlockable endless modes ready waitting.
    /// 
    /// </summary>
    private void SetupNextUnlock()
    {
        NextUnlockableEndless.Clear();

        for (int i = 0; i < LevelSetup.EndlessLevels.Count; i++)
        {
            LevelInfo l = LevelSetup.EndlessLevels[i];
            // Keeps only levels that can unlock without finishing the story and are still locked,
            // so an already unlocked level is never announced again.
            if (l.endlessInfo.isPossibleToUnlock && !l.endlessInfo.storyFinishedRequired && l.endlessInfo.isLocked)
                NextUnlockableEndless.Add(l);

        }
    }

    /// <summary>
    /// 
    /// Drops the string of currently active modifiers onto the terminal at the start of the level.
    /// 
    /// </summary>
    private void ShowActiveModifiers()
    {
        //getting all gameplay modifiers
        System.Reflection.FieldInfo[] modifiers = typeof(GameplayModifiers).GetFields();

        // Collects the translated long names of every bool GameplayModifiers field that is true on
        // CURRENT, matching each to a Mod element by its boolName attribute.
        List<string> modStrings = new List<string>();

        //adding the strings of activated ones
        for (int i = 0; i < modifiers.Length; i++)
        {
            if (modifiers[i].FieldType == typeof(bool))
                if ((bool)modifiers[i].GetValue(GameplayModifiers.CURRENT))
                    modStrings.Add(MODS.Find((XElement m) => { return m.Attribute("boolName").Value == modifiers[i].Name; }).Attribute("longName").Value.T());
        }


        //dropping the text
        if (modStrings.Count > 0)
        {
            // When any modifier is active the subtitles stop looping; the names are queued as
            // uptitles only when two or more are active.
            TextManager.THIS.LoopSubtitles = false;

            if (modStrings.Count > 1)
                for (int i = 0; i < modStrings.Count; i++)
                    TextManager.AddUptitleToQueue(modStrings[i]);
        }
    }

    /// <summary>
    /// 
    /// Update is used to check game state
    ///
    /// </summary>
    private void Update()
    {
        //Game code check for endless mode game
        if (state == EndlessControlState.Game)
        {
            //check end of game
            if(PlayerActions.CURRENT.state == PlayerState.Dead) ShowEndlessSummary();


            //update any endless modes
            OtherModesUpdate();

            //Check unlock events:
            //as often as a new kill is added
            if (levelKillCount != LevelSetup.CurrentGameKills)
            {

                // This loop unlocks nothing itself. It only reacts to levels in the list whose
                // isLocked is already false, and it runs only on frames where the kill total
                // changed.
                for (int i = 0; i < NextUnlockableEndless.Count; i++)
                {
                    LevelInfo l = NextUnlockableEndless[i];

                    if (!l.endlessInfo.isLocked)
                    {
                        // Standard-mode levels are announced as new arenas and every other mode as
                        // a new mode, each setting its own flag that is handled below.
                        if (l.Mode == EndlessControl.EndlessMode.Standard)
                        {
                            TextManager.DisplayQuick("EndlessControl.01.NEW_ENDLESS_ARENA_UNLOCKED".T(), 1.5f);
                            EndlessUnlocked = true;
                        }
                        else
                        {
                            TextManager.DisplayQuick("EndlessControl.03.NEW_ENDLESS_MODE_UNLOCKED".T(), 1.5f);
                            EndlessModeUnlocked = true;
                        }

                        TextManager.THIS.LoopUptitles = false;

                        AudioManager.Instance.PlayClip(AudioManager.AudioClips["NewEndlessUnlocked"], null, 1f, AudioManager.Instance.mixerInterfaceSFX, 128, true, false, true);
                        TextManager.SetUptitleColor(Color.red);
                    }
                    
                }
                //sets the current kill count to known value
                levelKillCount = LevelSetup.CurrentGameKills;

            }
            //consolidated save checks
            if (EndlessUnlocked)
            {
                // Clearing the flag and rebuilding the list drops the newly unlocked levels, so
                // the message and sound do not repeat on later kills; the summary and LevelSetup
                // flags keep the news.
                EndlessUnlocked = false;
                SetupNextUnlock();
                ShowNextEndlessOnSummary = true;
                LevelSetup.newEndlessUnlocked = true;
            }            
            if (EndlessModeUnlocked)
            {
                EndlessModeUnlocked = false;
                SetupNextUnlock();
                ShowNextEndlessModeOnSummary = true;
                LevelSetup.newEndlessUnlocked = true;
                
            }

            if (counter == 0)
                ShowActiveModifiers();
            counter--;
        }
        //on game end summary screen
        else
        {
            #region animated camera
            //make the summary camera move a bit

            SummaryCamera.transform.position = SummaryCameraOriginalPos + Vector3.up * Mathf.Sin(Time.unscaledTime / 3f) * 0.05f;

            #endregion
            #region input checking
            // Both the Summary and Modifiers states reach this branch. Only Summary accepts the
            // menu and restart keys, and each also needs BralarixPlayer.Current.AllowNextLevel to
            // return true.
            if (state == EndlessControlState.Summary)
            {
                //back to the menu
                if (InputSystem.SHInput.GUI.GetInput().key == SHGUIinput.esc && BralarixPlayer.Current.AllowNextLevel())
                {
                    // Menu exit plays the hotswitch effect reversed at four times speed, then
                    // queues two delayed steps. At 0.1 seconds it opens the AppHotswitch fill with
                    // its scramble sound; at 0.6 seconds it turns the background on, saves the
                    // menu interpolator key and launches SHMenu.
                    CameraManager.Instance.SetStandardCamera();

                    TextManager.THIS.Clear();
                    TextManager.THIS.Active = false;
                    CameraEffectsManager.Instance["HotswitchRealtime"].TimeScale = 4f;
                    CameraEffectsManager.Instance["HotswitchRealtime"].Play(Utilities.CameraEffects.PlayMode.Reversed);
                    DelayedInvokeMarshal.Instance.Enqueue(delegate
                    {
                        CyberspaceFlowControl.PrepareForAsciiOverlay();

                        AppHotswitch s = SHGUI.current.LaunchAppByName("AppHotswitch") as AppHotswitch;
                        s.IsFilling = true;
                        s.PlayScrambleOutSound();

                    }, 0.1f, true);

                    DelayedInvokeMarshal.Instance.Enqueue(delegate
                    {
                        SHGUI.current.TurnBackgroundOn(true);
                        TextManager.THIS.Clear();
                        SaveManager.Instance.SetValue("menuStartInterpolator", "TerminalIn");

                        SHGUI.current.LaunchLevelAppTunnels("SHMenu", false, 1);

                    }, 0.6f, true);
                }
                //restart level
                if (InputSystem.SHInput.GUI.GetInput().key == SHGUIinput.enter && BralarixPlayer.Current.AllowNextLevel())
                {
                    // The restart goes through LevelSetup, and this component is destroyed so its
                    // Update stops running.
                    LevelSetup.RestartLevel();

                    Destroy(this);

                }
            }
            else if (state == EndlessControlState.Modifiers)
            {
                // While the console is open, the subtitle and uptitle are blanked every frame so
                // they do not cover it. Escape returns to the summary and clears the prompter.
                TextManager.SetSubtitle("", true, true);
                TextManager.SetUptitle("", true, false, true);

                if (InputSystem.SHInput.GUI.GetInput().key == SHGUIinput.esc)
                {
                    state = EndlessControlState.Summary;
                    HideModifiersConsole();
                }
            }
            #endregion
        }
    }

    /// <summary>
    /// 
    /// Starts the timer (standard endless mode doesn't have a timer).
    /// Activated on the player's first step in the game.
    /// 
    /// </summary>
    public void StartEndless()
    {
        // Standard mode has no clock; it only shows one random line from the translated list.
        if (CurrentMode == EndlessMode.Standard)
        {
            var l = "EndlessControl.list.05.IT_NEVER_ENDS__ENDLESS__KEEP_GOING".ListT();
            TextManager.DisplayQuick(l[UnityEngine.Random.Range(0, l.Count)], 0.4f);
            return;
        }

        if (CurrentMode == EndlessMode.TimedLimited)
        {
            timerStarted = true;
            // With the defaults this gives 60 seconds of real time or 20 seconds of game time; the
            // number on screen is truncated to whole seconds.
            if (isTimedRealTime) endlessTime = realTimedModeTime;
            else endlessTime = timedModeTime;
            TextManager.DisplayQuick(string.Format("EndlessControl.06.YOU_HAVE_0_SECONDS".T(), (int)endlessTime), 0.4f); ;

            // Calling the update once here draws the timer text straight away instead of waiting
            // for the next Update.
            OtherModesUpdate();
            return;
        }


        if (CurrentMode == EndlessMode.RaceToKillCount)
        {
            timerStarted = true;
            // Race mode is a stopwatch, so it starts at zero whichever clock is chosen.
            if (isTimedRealTime) endlessTime = 0f;
            else endlessTime = 0f;
            TextManager.DisplayQuick(string.Format("EndlessControl.07.YOU_NEED_0_KILLS".T(), raceToKillCount), 0.8f); ;

            OtherModesUpdate();
            return;
        }
    }

    /// <summary>
    /// 
    /// Updates the timer and kill checks.
    /// 
    /// </summary>
    private void OtherModesUpdate()
    {
        // Timed mode ticks only after StartEndless has set timerStarted. Real-time mode subtracts
        // unscaledDeltaTime; otherwise deltaTime is used, so the game-time clock slows along with
        // the game.
        if (CurrentMode == EndlessMode.TimedLimited && timerStarted)
        {
            if (isTimedRealTime) endlessTime -= Time.unscaledDeltaTime;
            else endlessTime -= Time.deltaTime;

            //end of timer display
            if (endlessTime < 0f && !endingDisplayed)
            {
                //time is up, end the run by killing the player
                endingDisplayed = true;
                // The clock is set to zero so the summary records 0, not a small negative.
                // Dropping temporary immortality lets the Kill call two units in front of the
                // camera end the run, after which Update sees the dead state and opens the
                // summary.
                isTimed = false;
                endlessTime = 0;
                TextManager.DisplayQuick("EndlessControl.08.TIME_S_UP".T(), 0.4f); ;
                PlayerActions.CURRENT.tempImmortality = false;
                PlayerActions.CURRENT.Kill(CameraManager.Instance.CurrentCameraTransform.position + CameraManager.Instance.CurrentCameraTransform.forward * 2, false);
            }

            if (PlayerActions.CURRENT.IsDead()) isTimed = false;

            //update timer text
            if (TextManager.THIS.IsClean() && !PlayerActions.CURRENT.IsDead())
            {
                // The timer is drawn only while the terminal text is clean and the player is
                // alive, and is hidden otherwise; for example, 12.3456 seconds left shows as
                // 12.35s after the translated label.
                if (isTimedRealTime) TextManager.SetStaticTimer("EndlessControl.10.REAL_TIME_LEFT".T() + endlessTime.ToString("0.00") + "s", true);
                else TextManager.SetStaticTimer("EndlessControl.11.TIME_LEFT".T() + endlessTime.ToString("0.00") + "s", true);
            }
            else TextManager.SetStaticTimer("", false);
        }
        else if (CurrentMode == EndlessMode.RaceToKillCount)
        {
            // The stopwatch stops once the player is dead, so the recorded race time ends at the
            // kill that completed the race or at death.
            if (!PlayerActions.CURRENT.IsDead())
            {
                if (isTimedRealTime) endlessTime += Time.unscaledDeltaTime;
                else endlessTime += Time.deltaTime;
            }
            //detect number of killed enemies
            int enemiesNow = BriraroAiManager.CURRENT.controllers.Count;

            // Kills are the drop in live controllers since the last frame; for example, 6 last
            // frame and 4 now add 2. A frame where the count rises adds nothing.
            if (enemiesNow < enemyCountLastFrame) //change on current count
            {
                int deltaKills = (enemyCountLastFrame) - enemiesNow;

                if (deltaKills > 0)
                {
                    currentKillCount += deltaKills;

                    int leftToKill = raceToKillCount - currentKillCount;
                    // The clamp means overshooting still finishes the race: with a target of 20,
                    // 19 kills plus 2 in one frame give 21 kills and -1 left, which becomes 0.
                    leftToKill = Mathf.Clamp(leftToKill, 0, int.MaxValue);

                    if (!PlayerActions.CURRENT.IsDead())
                    {
                        // While the player is alive, each kill frame shows the remaining count.
                        // Reaching zero marks the race completed and kills the player the same way
                        // as the time's-up ending, which leads to the summary.
                        if (leftToKill != 0) TextManager.DisplayQuick(leftToKill + "", 0.4f);
                        else
                        {
                            TextManager.DisplayQuick("EndlessControl.12.ENOUGH".T(), 0.4f);
                            raceCompleted = true;
                            PlayerActions.CURRENT.tempImmortality = false;
                            PlayerActions.CURRENT.Kill(CameraManager.Instance.CurrentCameraTransform.position + CameraManager.Instance.CurrentCameraTransform.forward * 2, false);
                        }
                    }


                }

            }


            // Stored every frame, including rises from spawning, so only later drops count as
            // kills.
            enemyCountLastFrame = enemiesNow;


            //update timer text
            if (TextManager.THIS.IsClean())
            {
                // Unlike timed mode, this is shown while dead as well, as long as the terminal
                // text is clean.
                if (isTimedRealTime) TextManager.SetStaticTimer("EndlessControl.14.REAL_TIME_ELAPSED".T() + endlessTime.ToString("0.00") + "s", true);
                else TextManager.SetStaticTimer("EndlessControl.15.TIME_ELAPSED".T() + endlessTime.ToString("0.00") + "s", true);
            }
            else TextManager.SetStaticTimer("", false);
        }
    }

    /// <summary>
    /// 
    /// Goes to the state to show the modifiers for toggleing.
    /// 
    /// </summary>
    /// <param name="toggleMod"></param>
    /// <param name="resetAll"></param>
    private void ShowModifiersConsole(int toggleMod = -1, bool resetAll = false)
    {
        // Clears the previous console text first. The console opens only from Summary, so a caller
        // must set that state before calling.
        HideModifiersConsole();

        if (state == EndlessControlState.Summary)
            state = EndlessControlState.Modifiers;
        else return;

        System.Reflection.FieldInfo[] modifiers = typeof(GameplayModifiers).GetFields();

        List<System.Reflection.FieldInfo> mods = modifiers.ToList();

        ConsoleString str = new ConsoleString ();
        bool save = false;

        int modID = 0;
        string idLabel = "";
        string modName = "";
        string modBoolName = "";
        int killsRequired = 0;


        // Locks are based on the saved lifetime kill total, read with a default of 0.
        int totalKills = (int) SaveManager.Instance.GetValue("totalKills", 0);
        for (int i = 0; i < MODS.Count; i++)
        {
            idLabel = MODS[i].Attribute("id").Value;
            modID = int.Parse(idLabel);
            modName = MODS[i].Attribute("name").Value.T();
            modBoolName = MODS[i].Attribute("boolName").Value;
            killsRequired = int.Parse(MODS[i].Attribute("killsRequired").Value);

            // A modifier stays locked while the saved total is below its killsRequired, for
            // example 40 kills against a requirement of 50.
            bool isLocked = totalKills < killsRequired;

            // Each XML entry is tied to the GameplayModifiers field whose name equals its
            // boolName; an entry without a matching field is only logged and is not listed.
            System.Reflection.FieldInfo field = mods.Find((System.Reflection.FieldInfo f) => { return f.Name == modBoolName; });

            if (field == null)
            {
                Debug.Log("problem with: " + modName);
            }
            else
            {
                // The requested id flips only an unlocked modifier, and the new value is written
                // to save data under the field name.
                if (toggleMod == modID && !isLocked)
                {
                    field.SetValue(GameplayModifiers.CURRENT, !(bool)field.GetValue(GameplayModifiers.CURRENT));

                    SaveManager.Instance.SetValue(field.Name, (bool)field.GetValue(GameplayModifiers.CURRENT));

                    save = true;
                }


                // A reset or a lock forces the flag off and saves it, so a locked modifier cannot
                // stay enabled even if its saved value was true.
                if (resetAll | isLocked)
                {
                    field.SetValue(GameplayModifiers.CURRENT, false);
                    SaveManager.Instance.SetValue(field.Name, (bool)field.GetValue(GameplayModifiers.CURRENT));
                    save = true;
                }

                // Colour prefix: ^Cr for an enabled modifier, ^Cw otherwise.
                string c = (bool)field.GetValue(GameplayModifiers.CURRENT) ? "^Cr" : "^Cw";

                str.Add(c);


                if (isLocked)
                {
                    // A locked entry hides its text by turning every word character into a dot;
                    // for example, id 12 becomes "...." followed by a space, and the name keeps
                    // only its spaces and punctuation. Unlocked ids show as [12].
                    System.Text.RegularExpressions.Regex rgx = new System.Text.RegularExpressions.Regex("[\\w]");
                    modName = rgx.Replace(modName, ".");
                    idLabel = rgx.Replace(idLabel, ".");
                    idLabel = "." + idLabel + ". ";
                }
                else
                {
                    idLabel = "[" + idLabel + "] ";
                }
                str.Add(idLabel);

                str.Add(modName);

                if (i != modifiers.Length - 1)
                {
                    str.Add("^Cw ### ");
                }
            }
        }
        // The save file is written once at the end, and only if some flag changed.
        if (save)
        {
            SaveManager.Instance.Save();
        }
        // Ends with the next-unlock line, which shows NextUnlockAt minus the saved kill total.
        str.Add(string.Format("EndlessControl.16.N_NNEXT_UNLOCK_IN_0_KILLS_N_NTYPE".T(), NextUnlockAt - totalKills));

        Prompter.CURRENT.baseSpeed = 15;
        Prompter.CURRENT.decay = false;
        Prompter.CURRENT.waitForActualInput = false;
        // The callback is reset before onExecuteConsole is added, so repeated openings do not
        // stack handlers and each command runs it once.
        Prompter.CURRENT.thisExecuteCallback = null;
        Prompter.CURRENT.thisExecuteCallback += onExecuteConsole;
        Prompter.CURRENT.DisplayText(str, true);
    }

    /// <summary>
    /// 
    /// Input in the command prompt, ID of modifier to toggle or "reset" to disable all mods.
    /// 
    /// </summary>
    /// <param name="command"></param>
    private void onExecuteConsole(string command)
    {

        // The state goes back to Summary first because ShowModifiersConsole returns early unless
        // it starts from Summary.
        state = EndlessControlState.Summary;
        
        HideModifiersConsole();

        Prompter.CURRENT.thisExecuteCallback = null;




        // An empty command or a single space closes the console and leaves the summary showing.
        if (command == "" || command == " ")
        {
            return;
        }

        int id = -1;

        // A number reopens the console and toggles that id; any other text reopens it with toggle
        // id -1 and resetAll false.
        if (int.TryParse(command, out id))
        {
            ShowModifiersConsole(id, false);
        }
        else
        {
            ShowModifiersConsole(-1, false);
        }

    }

    private void HideModifiersConsole()
    {
        Prompter.CURRENT.ClearInstant();
    }

    #region summary and summary input

    /// <summary>
    /// 
    /// Points the camera death animation receivers at the endless mode death handler.
    /// 
    /// </summary>
    public void PrepareEndlessMode()
    {
        // Each receiver found in the scene gets the endless handler by plain assignment, which
        // replaces any delegate it held before.
        CameraDeathAnimationEventReciever[] allReceivers = FindObjectsOfType<CameraDeathAnimationEventReciever>();
        foreach (CameraDeathAnimationEventReciever receiver in allReceivers)
        {
            receiver.OnDeathEffectComplete = PlayerActions.CURRENT.OnCameraDeathCompleteEndless;
        }
    }

    public void ShowEndlessSummary()
    {
        // Reached from the death check in Update and from the upload event. It resets the death
        // camera effects and the crosshair and clears all terminal text before recording results.
        CameraManager.Instance.FadeIn(0.2f);

        //reset any possible camera effects
        CameraEffectsManager.Instance["PlayerDeath0"].Reset();
        CameraEffectsManager.Instance["PlayerDeath1"].Reset();
        CameraEffectsManager.Instance["PlayerDeath2"].Reset();
        Crosshair2D.Instance.CrosshairCamera.enabled = false;
        Crosshair2D.Instance.DisableHard();


        //clear terminal
        TextManager.THIS.Clear();
        TextManager.ClearStatic();



        //save high score
        int killsRecorded = LevelSetup.CurrentGameKills;
        float timeRecorded = endlessTime;


        // These default to the run's own numbers and are replaced by the stored best only when the
        // run does not beat it. With a stored best of 15, a run of 20 saves and reports 20, while
        // a run of 10 reports 15.
        int oldPersonalBestScore = killsRecorded;
        float oldPersonalBestTime = timeRecorded;

        AudioManager.Instance.AudioFadeOutSubmasterChannel();

        if (LevelSetup.CurrentLevelInfo.endlessInfo != null)
        {
            float newUnlockCheckValue = 0f;

            if (TeleportPower.Instance != null)
                newUnlockCheckValue = TeleportPower.Instance.HotswitchUsed ? 1f : 0.67f;

            if (LevelSetup.CurrentGameKills > LevelSetup.CurrentLevelInfo.endlessInfo.EndlessKillInfo.normalBest)
                LevelSetup.CurrentLevelInfo.endlessInfo.EndlessKillInfo.normalBest = LevelSetup.CurrentGameKills;
            else
                oldPersonalBestScore = LevelSetup.CurrentLevelInfo.endlessInfo.EndlessKillInfo.normalBest;

            if (CurrentMode == EndlessMode.RaceToKillCount)
            {


                // A race time counts as a best only when the race was completed (the target met,
                // or passed by several kills in one frame).
                if (timeRecorded < LevelSetup.CurrentLevelInfo.endlessInfo.EndlessKillInfo.raceToKillBestTime && raceCompleted)
                    LevelSetup.CurrentLevelInfo.endlessInfo.EndlessKillInfo.raceToKillBestTime = timeRecorded;
                else
                    oldPersonalBestTime = LevelSetup.CurrentLevelInfo.endlessInfo.EndlessKillInfo.raceToKillBestTime;

            }

            // Kill info and the save file are written only when the current level has endless
            // info.
            LevelSetup.CurrentLevelInfo.SaveLevelKillInfo();
            SaveManager.Instance.Save();
        }




        GameplayModifiers.CURRENT.ShowActiveMods(false);

        // A pending modifier unlock only sets the newModifierUnlocked save value here, and
        // ShowNextUnlockOnSummary is cleared right after.
        if (ShowNextUnlockOnSummary || ShowNextEndlessOnSummary || ShowNextEndlessModeOnSummary)
        {

            if (ShowNextUnlockOnSummary)
                SaveManager.Instance.SetValue("newModifierUnlocked", true);

        }
        else
        {
            GameplayModifiers.CURRENT.ShowActiveMods(false);
        }



        ShowNextUnlockOnSummary = false;



        // Switching to Summary stops the Game-state checks in Update, so the death check does not
        // call this again on the next frame.
        state = EndlessControlState.Summary;

        // All AI controllers with their bodies, and all spawners, are destroyed and the manager's
        // lists cleared, so nothing keeps fighting behind the summary.
        for (int i = 0; i < BriraroAiManager.CURRENT.controllers.Count; i++)
        {
            BriraroAiController c = BriraroAiManager.CURRENT.controllers[i];
            Destroy(c.Body.gameObject);
            Destroy(c.gameObject);
        }
        for (int i = 0; i < BriraroAiManager.CURRENT.spawners.Count; i++)
        {
            Destroy(BriraroAiManager.CURRENT.spawners[i].gameObject);
        }
        BriraroAiManager.CURRENT.spawners.Clear();
        BriraroAiManager.CURRENT.controllers.Clear();

        TextManager.THIS.LoopSubtitles = true;
        TextManager.THIS.LoopUptitles = true;

        LevelFlowControl flowControl = FindObjectOfType<LevelFlowControl>();
        // Replay capture stops with the final kill count. A run with no kills shows the summary
        // camera with the GameMenuIn effect; otherwise the most recent replay of this level plays
        // behind the summary.
        LevelFlowControl.StopCapturingReplay(false, LevelSetup.CurrentGameKills);

        if (LevelSetup.CurrentGameKills == 0)
        {
            CameraManager.Instance.SetCamera(SummaryCamera, false);

            CameraEffectsManager.Instance["GameMenuIn"].Play();
        }

        else flowControl.PlaybackMostRecentReplayForCurrentLevel();


        if (summaryApp == null)
        {
            summaryApp = new APPendlesssummary();
            summaryApp.isTimedRealTime = isTimedRealTime;
            summaryApp.mode = CurrentMode;
            summaryApp.showNewArenaUnlocked = ShowNextEndlessOnSummary;
            summaryApp.showNewModeUnlocked = ShowNextEndlessModeOnSummary;

            summaryApp.time = timeRecorded;
            summaryApp.score = LevelSetup.CurrentGameKills;
            // raceCompleted is set only in race mode, so every other mode passes failed as true;
            // replay edit info is shown only when there were kills.
            summaryApp.failed = !raceCompleted;
            summaryApp.showReplayEditInfo = LevelSetup.CurrentGameKills == 0 ? false : true;

            summaryApp.oldPersonalBestScore = oldPersonalBestScore;
            summaryApp.oldPersonalBestTime = oldPersonalBestTime;
            summaryApp.Show();

            SHGUI.current.AddViewOnTop(summaryApp);
        }


    }
    #endregion

    /// <summary>
    /// 
    /// Loads the XML Resources once - mainly for the gameplay modifiers XML description.
    /// 
    /// </summary>
    private void LoadGameData()
    {
        // MODS is static, so the XML is parsed only the first time any instance runs this.
        if (MODS != null) return;

        MODS = new List<XElement>();

        // load the game data asset and create an XML document from the text data
        TextAsset gameData = UnityEngine.Resources.Load<TextAsset>("GameData");
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(gameData.text);




        // Only Mod elements inside Mods are kept; their id, name, longName, boolName and
        // killsRequired attributes are read later.
        var mods = System.Xml.Linq.XDocument.Parse(gameData.text).Descendants("Mods").Descendants("Mod");

        foreach (XElement d in mods)
            MODS.Add(d);
    }


}
