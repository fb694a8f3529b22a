using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
using InputSystem;
using Utilities;
using System.Linq;
using Utilities.CameraEffects;
using UnityEngine.UI;
using Assets.Scripts.Utilities;

/// <summary>
/// LevelTimeline - script for creating simple linear level flow scripts using delegates, and padded with some level specific-like functions
/// 
/// Use: ExecuteFunction(YourFunction)
/// (will execute YourFunction when the level goes into that phase)
/// you can use the function NewPhase to use more than one action at a time in a phase.
/// 
/// To create a new level flow from this script, use the create new FlowControl option from the prefab context menu.
/// (for this to work your level needs to have a proper name)
/// </summary>
public class LevelTimeline : MonoBehaviour {

    /// <summary>
    /// LevelPhase is the structure that stores information about a single level phase. Feel free to use it,
    /// but remember to always add the level phase to the phases field in the level timeline.
    /// </summary>
    protected class LevelPhase {
        private Action onStart;
        private Action onEnd;
        private Action onUpdate;
        private Action onRedraw;
        private Func<bool> overrideEndCondition;
        public float timer;
        public string name = "<<<Unnamed Phase>>>";
        float duration
            = -1f;
        float delay;
        public bool finished;
        public bool started;
        public bool isRealTime;
        /// <summary>
        /// a new LevelPhase
        /// </summary>
        public LevelPhase() { }
        /// <summary>
        /// Starts the phase.
        /// </summary>
        public void Start() {
            Reset();
            started = true;
            if (onStart != null)
                onStart();
        }
        /// <summary>
        /// Update the specified phase. Runs the update delegate on every call until the duration is passed.
        /// </summary>
        public void Update() {
            // Real-time phases keep counting while the game time scale is slowed or zero. Scaled
            // phases stop with it.
            if (isRealTime)
            {
                timer += Time.unscaledDeltaTime;
            }
            else
            {
                timer += Time.deltaTime;
            }
            // The timer starts at -delay (see Reset), so a delay of 2 keeps the phase idle for the
            // first 2 seconds, with no Start, no end check and no onUpdate.
            if (timer < 0) //wait for delays
                return;
            // Start calls Reset, which puts the timer back to -delay. Any delay therefore also
            // shifts the point from which the duration is measured.
            if (!started)
                Start();
            // An end condition fully replaces the duration test. A duration set on the same phase
            // only matters if the condition reads it, for example through GetProgress.
            if (overrideEndCondition == null) //if there is no end condition override
            {
                // The default duration of -1 makes the phase finish on its first non-delayed
                // update, because the timer is then at least 0 and so greater than -1. With
                // duration 3 and no delay, it finishes on the first frame the timer passes 3.
                if (timer > duration) //check if level phase has finished
                    finished = true;
            }
            else if (overrideEndCondition())
                finished = true;
            // onUpdate is skipped on the frame the phase finishes, so it never runs after the end
            // test has passed.
            if (onUpdate != null && !finished)
                onUpdate();
            
        }
        /// <summary>
        /// Forces the phase to do an update without incrementing the timer.
        /// </summary>
        public void ForceUpdate()
        {
            if (onUpdate != null)
                onUpdate();
        }
        /// <summary>
        /// Ends the phase.
        /// </summary>
        public void End() {
            // Clearing started means a phase that is reached again runs Start, and with it Reset,
            // afresh.
            started = false;
            if (onEnd != null)
                onEnd();
        }
        public LevelPhase Delay(float delay) {
            this.delay = delay;
            return this;
        }
        /// <summary>
        /// Registers the onStartDelegate.
        /// </summary>
        /// <returns>The start.</returns>
        /// <param name="method">Method.</param>
        public LevelPhase OnStart(Action method) {
            onStart = method;
            return this;
        }
        /// <summary>
        /// Registers the onUpdateDelegate.
        /// </summary>
        /// <returns>The update.</returns>
        /// <param name="method">Method.</param>
        public LevelPhase OnUpdate(Action method) {
            onUpdate = method;
            return this;
        }
        /// <summary>
        /// Registers the onRedrawDelegate.
        /// </summary>
        /// <returns>The redraw.</returns>
        /// <param name="method">Method.</param>
        public LevelPhase OnRedraw(Action method) {
            onRedraw = method;
            return this;
        }
        /// <summary>
        /// Registers the onEndDelegate.
        /// </summary>
        /// <returns>The end.</returns>
        /// <param name="method">Method.</param>
        public LevelPhase OnEnd(Action method) {
            onEnd = method;
            return this;
        }
        /// <summary>
        /// Registers the overrideEndConditionDelegate.
        /// </summary>
        public LevelPhase EndCondition(Func<bool> method)
        {
            overrideEndCondition = method;
            return this;
        }
        /// <summary>
        /// Sets the duration of the level phase.
        /// </summary>
        /// <param name="duration">Duration.</param>
        public LevelPhase SetDuration(float duration) {
            this.duration = duration;
            return this;
        }
        /// <summary>
        /// Sets a duration of the level phase.
        /// </summary>
        /// <param name="duration">Duration.</param>
        public LevelPhase EndAfter(float duration) {
            this.duration = duration;
            return this;
        }
        /// <summary>
        /// Makes a level phase instant.
        /// </summary>
        public LevelPhase EndInstantly() {
            // -1 is below any non-negative timer, so the phase ends on its first update after any
            // delay.
            duration = -1f;
            return this;
        }
        /// <summary>
        /// Resets the phase.
        /// </summary>
        public LevelPhase Reset() {
            finished = false;
            // Stored as a negative value so that Update can treat timer < 0 as "still delaying"
            // without a separate flag.
            timer = -delay;
            started = false;
            return this;
        }
        /// <summary>
        /// Makes the level phase finish immediately.
        /// </summary>
        public LevelPhase Skip() {
            // Pushing the timer just past the duration makes the timer > duration test agree with
            // the forced finish, and GetProgress reads 1 for any positive duration. onUpdate still
            // runs once, so per-frame effects get one last call.
            timer = duration + 0.1f;
            if (onUpdate != null)
                onUpdate();
            finished = true;
            return this;
        }
        public LevelPhase SetRealTime(bool isRealTime) {
            this.isRealTime = isRealTime;
            return this;
        }
        public LevelPhase Name(string name) {
            this.name = name;
            return this;
        }
        public float GetProgress()
        {
            // Timer divided by duration, clamped to 0..1. Timer 1.5 over duration 3 gives 0.5.
            // With the default duration of -1, a started phase with a timer of 0 or more always
            // reads 0, so conditions of the form GetProgress() >= 1 need a positive EndAfter to
            // ever become true.
            return Mathf.Clamp01(timer / duration);
        }
    }

    #region Fields
    /// <summary>
    /// The list of level phases, used to store level phases.
    /// </summary>
    protected List<LevelPhase> phases;
    /// <summary>
    /// The current phase - autoincrements when reached.
    /// </summary>
    protected int phase;
    protected float time;
    protected float progress;
    /// <summary>
    /// True when the level timeline has run out of phases.
    /// </summary>
    protected bool finished;

    /// <summary>
    /// A reference to the LevelFlowControl script. You can use it whenever you want to instead of GetComponent<LevelFlowControl>(), since why not.
    /// </summary>
    protected LevelFlowControl flow;
    /// <summary>
    /// A reference to the CyberspaceFlowControl script. You can use it whenever you want to instead of GetComponent<CyberspaceFlowControl>(), since why not.
    /// </summary>
    protected CyberspaceFlowControl cyberflow;

    protected DogPrisonAFlowControl dogFlow;

    /// <summary>
    /// A static reference to the instance of LevelTimeline. Basically LevelTimeline.Instance.
    /// </summary>
    public static LevelTimeline Instance;

    private List<string> _moveText;
    private string _errorString;

    bool nameChecked = false;
    bool okay = false;
    int reactionCounter;

    #endregion
    List<string> moveText
    {
        get
        {
            return LocalizationAccessHelperExtensions.ListT("LevelTimeline.01.KEEP_WALKING__KEEP_MOVING__KEEP");
        }
    }

    protected string ErrorString
    {
        get
        {
            return LocalizationAccessHelperExtensions.T("LevelTimeline.02.ERROR");
        }
    }

    // Use this for initialization
    public virtual void Start () {
        
	}

    protected void Init()
    {
		// Camera input is switched off at once and switched back on by a queued call 2 seconds
		// later, so the player cannot look around during the first moments of the level.
		InputSystem.SHInputCamera.TurnInput(false);
        phase = 0;
        progress = 0;
        // These lookups may return null when the component is absent. Helpers that use flow,
        // cyberflow or dogFlow only work when the matching component sits on the same GameObject.
        cyberflow = gameObject.GetComponent<CyberspaceFlowControl>();
        flow = gameObject.GetComponent<LevelFlowControl>();
        dogFlow = gameObject.GetComponent<DogPrisonAFlowControl>();
        // The last timeline to call Init becomes the static Instance.
        Instance = this;
		DelayedInvokeMarshal.Instance.Enqueue(() => {
			InputSystem.SHInputCamera.TurnInput(true);
		}, 2f, true);
    }

    bool SpecialCheck()
    {
        // The expected name is built from the scene name with spaces turned into underscores and
        // '#' removed. Scene "Level 2#B" expects "Level_2BFlowControl".
        string expectedName = Application.loadedLevelName.Replace(' ', '_').Replace("#", "") + "FlowControl";
        // GetType().ToString() returns the namespace-qualified name. For the comparison to match,
        // the derived class has to live in the global namespace.
        string s = this.GetType().ToString();
        // Besides the exact name, any class whose name starts with the expected name plus
        // "Variant" is accepted, so several scripts can serve one scene.
        if (expectedName == s || s.StartsWith(expectedName + "Variant"))
        {
            return true;
        }
        return false;
    }

	// Update is called once per frame
    void Update () {
        // Nothing runs, not even the name check, until the level scripts have loaded, so phase
        // timers do not advance during loading.
        if (!LevelSetup.Instance.ScriptsLoaded)
        {
            return;
        }
        // The name check result is cached. A failing timeline logs its warnings every frame and
        // never runs any phase.
        if (!nameChecked)
        {
            okay = SpecialCheck();
            nameChecked = true;

        }
        if (!okay)
        {
            string expectedName = Application.loadedLevelName.Replace(' ', '_').Replace("#", "") + "FlowControl";
            Debug.Log("NIE UŻYWASZ FLOW CONTROLA Z POPRAWNĄ NAZWĄ SCENY. TO NIE BĘDZIE TOLEROWANE. UŻYJ PRZYCISKU BY STWORZYC FLOW CONTROL.");
            Debug.Log("YOU'RE NOT USING FLOW CONTROL WITH A PROPER SCENE NAME. THIS WILL NOT BE TOLERATED. USE THE BUTTON TO GENERATE NEW FLOW CONTROL.");
            Debug.Log("EXPECTED NAME: " + expectedName);
            Debug.Log("OR: " + expectedName + "Variant[ANYTHING_HERE]");
            return;
        }
        if (phases != null)
        {
            // The index only reaches Count here when the list is empty, because the loop below
            // stops at the last phase. An empty timeline is reported as finished on its first
            // update.
            if (phase >= phases.Count)
            {
                finished = true;
                return;
            }
            var currentPhase = phases[phase];
            currentPhase.Update();
            // Several finished phases can be passed in one frame: each next phase is updated
            // immediately, so a run of instant ExecuteFunction steps all fire in the same frame.
            // The bound phases.Count-1 means the last phase is never ended and the index never
            // moves past it.
            while (currentPhase.finished && phase < phases.Count-1 && phase >= 0)
            {
                currentPhase.End();
                phase++;
                currentPhase = phases[phase];
                currentPhase.Update();
            }
        }
	}
    /// <summary>
    /// Creates a new LevelPhase and adds it to the list/array of level phases. This is usually used when defining
    /// a LevelTimeline
    /// </summary>
    protected LevelPhase NewPhase()
    {
        if (phases == null)
            phases = new List<LevelPhase>();
        // Every phase starts with duration -1, meaning instant, unless a helper later sets a
        // duration or an end condition.
        var current = new LevelPhase().SetDuration(-1);
        phases.Add(current);
        return current;
    }
    /// <summary>
    /// Executes a simple function in the LevelTimeline
    /// </summary>
    /// <returns>The function.</returns>
    /// <param name="method">Method.</param>
    protected LevelPhase ExecuteFunction(Action method) {
        // The method name goes into the phase name. For lambdas this is a generated name, so such
        // phases are best renamed with Name afterwards.
        return NewPhase().OnStart(method).EndInstantly().Name("ExecuteFunction (" + method.Method.Name + ")");
    }
    /// <summary>
    /// Pauses the timeline until a certain amount of time has passed
    /// </summary>
    /// <returns>The wait.</returns>
    /// <param name="delay">Delay.</param>
    protected LevelPhase Wait(float delay) {
        return NewPhase().EndAfter(delay).SetRealTime(false).Name("Wait (" + delay + ")");
    }
    /// <summary>
    /// Waits for a certain amount of time and runs the given action on every update while the player is really dead.
    /// </summary>
    /// <param name="delay">Delay.</param>
    /// <param name="onPlayerDeath">Action to run when the player is dead.</param>
    protected LevelPhase WaitXSecondsOrPerformActionOnPlayerDeath(float delay, Action onPlayerDeath)
    {
        var timeline = NewPhase();
        timeline.OnUpdate(() =>
        {
            if (PlayerActions.CURRENT.IsReallyDead() && onPlayerDeath != null)
                onPlayerDeath();
        }).EndCondition(() =>
        {
            // The phase ends once the scaled time reaches the delay, for example after 4 seconds
            // for delay 4. Player death does not end it: the action runs every frame for as long
            // as the player stays dead within that window.
            return timeline.GetProgress() >= 1f;
        }).EndAfter(delay).SetRealTime(false).Name("WaitXSecondsOrPerformActionOnPlayerDeath (" + delay + ")");
        return timeline;
    }
    /// <summary>
    /// Waits for realtime without waiting for the game timescale.
    /// </summary>
    /// <returns>The realtime.</returns>
    /// <param name="delay">Delay.</param>
    protected LevelPhase WaitRealtime(float delay)
    {
        return NewPhase().EndAfter(delay).SetRealTime(true).Name("WaitRealtime (" + delay + ")");
    }
    /// <summary>
    /// Performs a time shift of specified strength that lasts for a specific duration - useful for creating a hitstop effect without freezing entire game.
    /// </summary>
    /// <returns>The shift.</returns>
    /// <param name="duration">Duration.</param>
    /// <param name="amount">Amount.</param>
    protected LevelPhase Timeshift(float duration, float amount = 1f)
    {
        return ExecuteFunction(() =>
        {
            flow.Timeshift(duration, amount);
        }).Name("Timeshift (" + duration + "," + amount + ")");
    }
    /// <summary>
    /// Displays text in the corner of the screen for a specified time. 
    /// </summary>
    /// <returns>The text.</returns>
    /// <param name="text">Text.</param>
    /// <param name="delay">Delay.</param>
    /// <param name="silent">If set to <c>true</c> silent.</param>
    protected LevelPhase DisplayText(string text, float delay = 0.4f, bool silent = false)
    {
        // Overlay text is only shown outside challenges, or in challenge 121. In any other
        // challenge, an empty instant phase is added so the number and order of phases stay the
        // same.
        if (GameplayModifiers.CurrentChallenge == null || (GameplayModifiers.CurrentChallenge != null && GameplayModifiers.CurrentChallenge.ID == 121))   // dog run exception
            return ExecuteFunction(() =>
            {
                flow.DisplayOverlayText(text, delay, silent);
            }).Name("DisplayText (" + text + "," + delay + ")"); ;

        return NewPhase().EndInstantly();

    }
    /// <summary>
    /// Plays the object transformers.
    /// </summary>
    /// <returns>The object transformers.</returns>
    /// <param name="object_transformer">Object transformer.</param>
    protected LevelPhase PlayObjectTransformers(GameObject object_transformer)
    {
        return ExecuteFunction(() =>
        {
            ObjectTransformerDistributor transformer = object_transformer.GetComponent<ObjectTransformerDistributor>();
            if (transformer != null)
            {
                transformer.Play();
            }
        }).Name("ActivateObjectTransformers (" + (!object_transformer==false) + ")");
    }

    /// <summary>
    /// Waits until the delegate method returns success (or fail). Useful to create more complex methods that have to wait for something to happen.
    /// </summary>
    /// <returns>The action.</returns>
    /// <param name="method">Method.</param>
    protected LevelPhase ImplementedAction(Func<Status> method) {
        return NewPhase().EndCondition(() => {
            // The delegate is polled once per frame from the end condition after the phase starts.
            // Any status other than Success or Failure keeps the phase waiting, and the two
            // outcomes are not told apart.
            var result = method();
            return result == Status.Success || result == Status.Failure;
            })
            .Name("ImplementedAction (" + method.Method.Name + ")");
    }
    /// <summary>
    /// Waits until the enemy count is reduced below a certain number.
    /// </summary>
    /// <returns>The enemy count below.</returns>
    /// <param name="enemyCount">Enemy count.</param>
    protected LevelPhase EnemyCountBelow(int enemyCount)
    {
        return NewPhase().EndCondition(() => {
            // The comparison is strict: EnemyCountBelow(1) waits until no enemies are left.
            return flow.GetCurrentEnemyCount() < enemyCount;
        }).Name("EnemyCountBelow (" + enemyCount + ")");
    }
    protected LevelPhase EnemyCountBelowWithSpawners(int enemyCount)
    {
        return NewPhase().EndCondition(() => {
            return flow.GetCurrentEnemyCountWithSpawners() < enemyCount;
        }).Name("EnemyCountBelowWithSpawners (" + enemyCount + ")");
    }
    /// <summary>
    /// Waits until the player kills a enough enemies - counts all enemy types - don't forget to end enemy spawning timeline first.
    /// </summary>
    /// <returns>The until player kill enough enemies.</returns>
    /// <param name="enemyCount">Enemy count.</param>
    protected LevelPhase WaitUntilPlayerKillEnoughEnemies(int enemyCount)
    {
        return NewPhase().EndCondition(() => {
            // Strictly greater: with enemyCount 5, the phase ends on the sixth kill in total.
            return LevelSetup.CurrentGameKills > enemyCount;
        }).Name("WaitUntilPlayerKillEnoughEnemies ("+enemyCount+")");
    }
    /// <summary>
    /// Spawns the enemy - change the level flow script to get proper positioning.
    /// </summary>
    /// <returns>The enemy.</returns>
    /// <param name="enemy">Enemy.</param>
    protected LevelPhase SpawnEnemy(GameObject enemy)
    {
        return NewPhase().OnStart(() =>
        {
            flow.SpawnEnemy(enemy);
        }).Name("SpawnEnemy (" + (enemy!=null?enemy.name:"null") + ")");

    }
    /// <summary>
    /// Destroys all the remaining not drawn enemies and ends the level. Also adds a lot of effects - you can remove them - might not work with special enemies.
    /// </summary>
    /// <param name="clicktrough">If set to <c>true</c> adds click prompt with snapshots. DOESN'T WORK during challenges.</param>
    protected LevelPhase KillemAllEnding(bool clicktrough = false)
    {
        // Without click-through, or during any challenge, a single ending phase is added.
        // Otherwise two phases are queued and only the second one is returned, so a Name or Delay
        // applied to the result affects just the click-through part.
        if (!clicktrough || GameplayModifiers.CurrentChallenge != null)
        {
            return ImplementedAction(flow.KillemAllEnding);
        }
        else
        {
            ImplementedAction(flow.KillemAllWaiter);
            return ImplementedAction(() => {
                return flow.SuperHotSuperHotEndingClickThrough(3);
            });
        }
    }
    /// <summary>
    /// Blocks player from controlling his head.
    /// </summary>
    /// <param name="block">If set to <c>true</c> blocks.</param>
    protected LevelPhase BlockPlayerLooking(bool block)
    {
        return ExecuteFunction(() =>
        {
            flow.BlockPlayerLooking(block);
        }).Name("BlockPlayerLooking (" + block + ")");
        
    }
    /// <summary>
    /// Blocks the player from walking around.
    /// </summary>
    /// <param name="block">If set to <c>true</c> blocks.</param>
    protected LevelPhase BlockPlayerWalking(bool block = true)
    {
        return ExecuteFunction(() =>
        {
            flow.BlockPlayerWalking(block);
        }).Name("BlockPlayerWalking (" + block + ")");
    }
    /// <summary>
    /// Blocks the player actions.
    /// </summary>
    /// <param name="block">If set to <c>true</c> blocks.</param>
    protected LevelPhase BlockPlayerActions(bool block = true)
    {
        return ExecuteFunction(() =>
        {
            flow.BlockPlayerActions(block);
        }).Name("BlockPlayerActions (" + block + ")");
    }
    /// <summary>
    /// Gives a weapon to player. Uses the player weapon prefab.
    /// </summary>
    /// <returns>The weapon to player.</returns>
    /// <param name="weaponPrefab">Weapon prefab.</param>
    protected LevelPhase GiveWeaponToPlayer(GameObject weaponPrefab)
    {
        return ExecuteFunction(() =>
        {
            flow.GiveWeaponToPlayer(weaponPrefab);
        }).Name("GiveWeaponToPlayer (" + (weaponPrefab!=null?weaponPrefab.name:"null") + ")");

    }
    /// <summary>
    /// Waits for the level to load fully.
    /// </summary>
    /// <returns>The level load.</returns>
    protected LevelPhase WaitForLevelLoad()
    {
        return ImplementedAction(flow.IsLevelLoaded);
    }
    /// <summary>
    /// The basic fade in used in most SH levels.
    /// </summary>
    /// <param name="initialScrambleFill">Fill your screen with this percentage (0..1)</param>
    protected LevelPhase StandardFadeIn(float initialScrambleFill = 1f, float speed = 1f)
    {
        return ExecuteFunction(() => {
            flow.StandarizedFadeIn(initialScrambleFill, speed);
        }).Name("Standard fade in");

    }
    /// <summary>
    /// Debugs a level phase - prints the passed string in the console log.
    /// </summary>
    /// <returns>The phase.</returns>
    /// <param name="message">Message.</param>
    protected LevelPhase DebugPhase(string message)
    {
        return ExecuteFunction(() =>
        {
            Debug.Log(message);
        }).Name(message);
    }
    /// <summary>
    /// Fades in visually but additionally freezes the game, useful for spawning enemies in unseen places.
    /// </summary>
    /// <returns>The in without hotswitch.</returns>
    protected LevelPhase FadeInWithoutHotswitch()
    {
        return ExecuteFunction(flow.FadeInWithoutHotswitch).Name("FadeInWithoutHotswitch");
    }
    /// <summary>
    /// Activate the specified GameObject g.
    /// </summary>
    /// <returns>The activate.</returns>
    /// <param name="g">The game object.</param>
    protected LevelPhase Activate(GameObject g)
    {
        return ExecuteFunction(() => { if (g != null) g.SetActive(true); }).Name("Activate (" + (g != null ? g.name : null) + ")");
    }
    /// <summary>
    /// Deactivate the specified GameObject g.
    /// </summary>
    /// <returns>The deactivate.</returns>
    /// <param name="g">The game object.</param>
    protected LevelPhase Deactivate(GameObject g)
    {
        return ExecuteFunction(() => { if (g != null) g.SetActive(false); }).Name("Deactivate (" + (g != null ? g.name : null) + ")");
    }
    /// <summary>
    /// Starts an interpolator based on the specified interpolatorName.
    /// </summary>
    /// <returns>The interpolator.</returns>
    /// <param name="interpolatorName">Interpolator name.</param>
    protected LevelPhase Interpolator(string interpolatorName)
    {
        return ExecuteFunction(() => { CameraEffectsManager.Instance[interpolatorName].Play(); }).Name("Interpolator: " + interpolatorName);
    }
    protected LevelPhase StopAndResetInterpolator(string interpolatorName)
    {
        return ExecuteFunction(() => { CameraEffectsManager.Instance[interpolatorName].Stop(); CameraEffectsManager.Instance[interpolatorName].Reset(); }).Name("Stop and reset interpolator: " + interpolatorName);
    }

    protected LevelPhase ConsoleCommand(string consoleCommand) {
        return new LevelPhase().EndInstantly();
    }
    /// <summary>
    /// Requests a tutorial message. It needs the player knowledge to not be reced. Optional timeout if you want to tell the player.
    /// You can put the string as variable for the text by putting it in square brackets ([]). You can also request multiple string variables by using "@" symbol between them.
    /// This is done to have more control over the variables insertion, because localization may break if human language force us to change variables order.
    /// 
    /// Example:
    /// 
    /// RequestTutorialMessage("LimitLeft [@RedAreaReminder]","LimitLeft_0",0f,0f, LocalizationAccessHelperExtensions.T("Tutorial.Message.RedAreaReminder#@[RedAreaReminder]")));
    /// same as: LocalizationAccessHelperExtensions.T("Tutorial.Message.LimitLeft", MessageDelay).Replace("[@RedAreaReminder]", LocalizationAccessHelperExtensions.T("Tutorial.Message.RedAreaReminder")));
    /// 
    /// </summary>
    /// <returns>The tutorial message.</returns>
    /// <param name="Message">The simple one - a text prompt will be added to the game textbox.</param>
    /// <param name="RequiredPlayerKnowledge">Required player knowledge.</param>
    /// <param name="OptionalTimeout">Optional timeout.</param>
    /// <param name="Delay">The delay after the message - use it if you wanna prompt more than one message after each other. Atlernativelly just create a sequence of multiple RequestTutorialMessage.</param>
    /// <param name="variables">Variables.</param>
    protected LevelPhase RequestTutorialMessage(string Message, string RequiredPlayerKnowledge, float OptionalTimeout = 0f, float Delay = 0f, params string [] variables)
    {
        return ExecuteFunction(() =>
        {
            TutorialManager.CURRENT.RequestTutorialMessage(Message, RequiredPlayerKnowledge, OptionalTimeout, Delay, variables);
        }).Name("RequestTutorialMessage: " + Message);
    }

    /// <summary>
    /// Waits until player enters the given trigger. Useful for level flows with a custom final tutorial.
    /// </summary>
    /// <param name="TriggerGameObject">The game object to check</param>
    protected LevelPhase WaitUntilPlayerEntersTrigger(GameObject TriggerGameObject)
    {
        LevelTimelineTriggerChecker triggerChecker = null;
        return NewPhase().OnStart(() =>
        {
            // The checker is added when the phase starts, not when the timeline is built. The end
            // condition only runs after Start, so triggerChecker is set by then. Each restart of
            // this phase adds another component.
            triggerChecker = TriggerGameObject.AddComponent<LevelTimelineTriggerChecker>();
            triggerChecker.WatchedTag = "Player";
        }).EndCondition(() =>
        {
            return triggerChecker.ObjectHasEntered;
        });
    }

    /// <summary>
    /// Launches a SHGUI app and waits until it finishes.
    /// </summary>
    /// <returns>The phase running the app.</returns>
    /// <param name="AppName">The Strange SH app spaceship-looking name thingy. You can type in a full path or just the file name, in that case it will look in SuperHot/Assets/Data/SHGUI_Data/[filename].</param>
    /// <param name="blockLooking">If set to <c>true</c> block looking.</param>
    /// <param name="overlay">If set to <c>true</c> don't set to fullscreen and place above game.</param>
    protected LevelPhase RunSHApp(string AppName, bool blockLooking = true, bool overlay = true)
    {
        return ImplementedAction(() =>
        {
            // This runs on every polled frame while the app is launching or running, so looking
            // stays blocked or unblocked for the whole phase.
            flow.BlockPlayerLooking(blockLooking);
            return flow.LaunchSHGUIApp(AppName, overlay);
        }).Name("Launch SHGUI App: " + AppName);
    }

    /// <summary>
    /// This overload always launches as an overlay. Its third parameter is the player action block
    /// rather than the overlay flag of the string overload.
    /// </summary>
    protected LevelPhase RunSHApp(SHGUIview app, bool blockLooking = true, bool blockPlayerActions = true)
    {
        return ImplementedAction(() =>
        {
            flow.BlockPlayerLooking(blockLooking);
            return flow.LaunchSHGUIApp(app, true, blockPlayerActions);
        }).Name("Launch SHGUI App 2: no name given");
    }

    /// <summary>
    /// The form the cyberspace timelines call: wait for the app to leave or move on at once, killing the app before it.
    /// </summary>
    protected LevelPhase RunSHApp(SHGUIview app, bool wait, bool kill, bool blockLooking = true)
    {
        return ImplementedAction(() =>
        {
            flow.BlockPlayerLooking(blockLooking);
            return flow.LaunchSHGUIApp(app, wait: wait, kill: kill);
        }).Name("Launch SHGUI App 3: wait " + wait);
    }

    /// <summary>
    /// A screen of memory dump: lines rows of the text and the filler in hex, shown for a moment (with the glitch sound).
    /// </summary>
    protected LevelPhase MemoryDump(int lines, bool withSound, string text, string filler, bool wait)
    {
        SHGUIview dump = new SHGUItempview(1.5f) { allowCursorDraw = false };
        for (int i = 0; i < lines && i < SHGUI.current.resolutionY; i++)
            dump.AddSubView(new SHGUItext(HexString(i == 0 ? text : filler), 0, i, i == 0 ? 'w' : 'r'));
        if (withSound) StaticPunch();
        return ImplementedAction(() => flow.LaunchSHGUIApp(dump, wait: wait)).Name("MemoryDump");
    }

    /// <summary>
    /// Teleports the player to a given object.
    /// </summary>
    /// <returns>The player.</returns>
    /// <param name="target">Game Object used as the target for player teleportation. Note - physics meshes may jam up if you teleport too close to them.</param>
    protected LevelPhase TeleportPlayer(GameObject target)
    {
        return ExecuteFunction(() =>
        {
            flow.TeleportPlayer(target.transform);
        }).Name("Teleport player: " + target.name);
    }
    /// <summary>
    /// Makes the player look at target object from the current position.
    /// </summary>
    /// <returns>The player look at.</returns>
    /// <param name="target">Target.</param>
    protected LevelPhase MakePlayerLookAt(GameObject target)
    {
        return ExecuteFunction(() =>
        {
            flow.MakePlayerLookAt(target.transform);
        }).Name("Lookat player: " + target.name);
    }
    /// <summary>
    /// Sets the hotswitch ready.
    /// </summary>
    /// <returns>The hotswitch ready.</returns>
    /// <param name="value">If set to <c>true</c> value.</param>
    protected LevelPhase SetHotswitchReady(bool value)
    {
        return ExecuteFunction(() =>
        {
            flow.SetHotswitchReady(value, 1f);
        }).Name("set Hotswitch ready: " + value);
    }
    /// <summary>
    /// Starts a hotswitch into a cyberspace server. Requires the Cyberspace level to run - introview object must be present and tunnels must be set up
    /// (use SHGUIeditor to get the tunnel transforms).  
    /// </summary>
    /// <returns>The into server.</returns>
    /// <param name="TunnelFileName">Tunnel file name.</param>
    /// <param name="isFinal">If set to <c>true</c> is final.</param>
    /// <param name="tunnelsLength">Tunnels length.</param>
    /// <param name="CopyProgess">Copy progess.</param>
    /// <param name="isFirst">If set to <c>true</c> is first.</param>
    protected LevelPhase HotswitchIntoServer(string TunnelFileName = "TunnelsServer", bool isFinal = false, float tunnelsLength = 3f, float CopyProgess = 1f, bool isFirst = false)
    {
        return ImplementedAction(() =>
        {
            return flow.LaunchTowerServerHotswitch("", "", TunnelFileName, isFinal, tunnelsLength, CopyProgess, isFirst);
        }).Name("Hotswitch Into server: "+TunnelFileName);
    }
    /// <summary>
    /// Waits until the game object has no children. Useful for cyberspace levels as they are created with multiple game objects.
    /// </summary>
    /// <returns>The until game object has no children.</returns>
    /// <param name="target">Target.</param>
    protected LevelPhase WaitUntilGameObjectHasNoChildren(GameObject target)
    {
        return ImplementedAction(() =>
        {
            return cyberflow.WaitUntilGameObjectHasNoChildren(target);
        }).Name("WaitUntilGameObjectHasNoChildren: " + target.name);
    }
    /// <summary>
    /// Prints the plain text to the screen.
    /// </summary>
    protected LevelPhase IntroTextSegway(string segwayContent)
    {
        return ImplementedAction(() =>
        {
            return flow.IntroTextSegway(segwayContent);
        }).Name("IntroTextSegway: " + segwayContent);
    }
    /// <summary>
    /// Prints plain text to the screen and waits for the player to click through it.
    /// </summary>
    protected LevelPhase ClickThroughTextSegway(string segwayContent)
    {
        return ImplementedAction(() =>
        {
            return flow.ClickThroughTextSegway(segwayContent);
        }).Name("ClickThroughTextSegway: " + segwayContent);
    }
    // Wait until no more text is on the screen.
    protected LevelPhase WaitUntilNoTextOnScreen()
    {
        return NewPhase().EndCondition(() =>
        {
            return TextManager.THIS.IsClean();
        }).Name("WaitUntilNoTextOnScreen");
    }
    /// <summary>
    /// Stays untouched (waits) for a certain amount of time. If a player looks around / moves he will get punished.
    /// </summary>
    /// <returns>The a while and listen.</returns>
    /// <param name="timeout">Timeout - how log he stays put.</param>
    /// <param name="withText">If set to <c>true</c> with text - explains the rules.</param>
    protected LevelPhase StayAWhileAndListen(float timeout, bool withText=true)
    {
        return ImplementedAction(() =>
        {
            return flow.StayAWhileAndListen(timeout, withText);
        }).Name("StayAWhileAndListen: " + timeout);
    }
    /// <summary>
    /// Reacts the player movement. Useful for improving player immersion.
    /// </summary>
    /// <returns>The player movement.</returns>
    /// <param name="timeout">Timeout.</param>
    float afterMoveCooldown = 0.2f;
    float timeSinceLastNotification = -2;
    /// <summary>
    /// The cooldown and the intro flag are fields shared by every ReactToPlayerMovement phase in
    /// this timeline. The intro text therefore appears only once per timeline, and the cooldown
    /// carries over between phases.
    /// </summary>
    protected LevelPhase ReactToPlayerMovement(float timeout)
    {
        LevelPhase pfl = NewPhase();
        pfl.OnUpdate(() =>
            {
                // The hint is shown once progress passes 0.45. With a timeout of 10 seconds, that
                // is after 4.5 real seconds.
                if (!playerMovementIntroDisplayed && pfl.GetProgress() > 0.45f)
                {
                    TextManager.DisplayQuick(LocalizationAccessHelperExtensions.T("LevelTimeline.03.WAIT_FOR_THE_SIGNAL"));
                    playerMovementIntroDisplayed = true;
                }
                float dx = 0;
                float dy = 0;
                float dx2 = 0;
                float dy2 = 0;
                // Stick values from all connected devices are summed. Opposite inputs on two
                // devices can cancel each other out.
                for (int i = 0; i < InControl.InputManager.Devices.Count; i++)
                {
                    InControl.InputDevice device = InControl.InputManager.Devices[i];
                    dx += device.LeftStickX;
                    dx2 += device.RightStickX;
                    dy += device.LeftStickY;
                    dy2 += device.RightStickY;
                }

                if (Mathf.Abs(dx) > 0 || Mathf.Abs(dy) > 0 || Mathf.Abs(dx2) > 0 || Mathf.Abs(dy2) > 0)
                {
                    // After a reaction, further movement is ignored for 0.5 unscaled seconds,
                    // which limits the glitch sound and punch to about two per second.
                    if (afterMoveCooldown <= 0)
                    {
                        AudioManager.Instance.PlayClip(AudioManager.AudioClips["Sounds/Source/R_Glitch_0"], null, 1.0f, AudioManager.Instance.mixerInterfaceSFX, 128, true	, false, false);
                        CameraEffectsManager.Instance["StaticPunch"].Play();
                        afterMoveCooldown = 0.5f;
                        reactionCounter++;
                    }
                }
                // This is decremented every frame, moving or not, so the cooldown counts real time
                // and then keeps running below zero.
                afterMoveCooldown -= Time.unscaledDeltaTime;
        }).EndAfter(timeout)
        .Name("ReactToPlayerMovement: " + timeout)
        .SetRealTime(true);
        return pfl;

    }
        float notMovingTimer = 0;
        float notMovingTimerOld = 0;
        float lastMoveTime = 0;
        float lastNotMoveTime = 0;
    /// <summary>
    /// Reacts the player not moving. Useful for improving player immersion.
    /// </summary>
    /// <returns>The player not movement.</returns>
    /// <param name="timeout">Timeout.</param>
    protected LevelPhase ReactToPlayerNotMovement(float timeout)
    {
        return NewPhase().OnUpdate(() =>
        {
            float dx = 0;
            float dy = 0;
            float dx2 = 0;
            float dy2 = 0;
            for (int i = 0; i < InControl.InputManager.Devices.Count; i++)
            {
                InControl.InputDevice device = InControl.InputManager.Devices[i];
                dx += device.LeftStickX;
                dx2 += device.RightStickX;
                dy += device.LeftStickY;
                dy2 += device.RightStickY;
            }
            // Keeping the previous value lets the check below spot the exact frame the player
            // stops, when the old value is 0 and the new one is greater than 0.
            notMovingTimerOld = notMovingTimer;
            timeSinceLastNotification += Time.unscaledDeltaTime;
            if (PlayerController.Instance.LastFrameMovement.magnitude > 0)
            {
                notMovingTimer = 0;
                // lastMoveTime is 0 only before the first detected move. The first move clears the
                // throttle, which otherwise starts at -2 and would hold back the first prompt for
                // 2.9 seconds.
                if (lastMoveTime==0) {
                    timeSinceLastNotification = 0;
                }
                lastMoveTime = Time.realtimeSinceStartup;

            }
            else {
                notMovingTimer += Time.unscaledDeltaTime;
                lastNotMoveTime = Time.realtimeSinceStartup;
            }
            // A prompt fires on the frame the player stops, or once 1.5 seconds have passed since
            // the last recorded move without moving again.
            if ((notMovingTimerOld == 0 && notMovingTimer > 0) || lastNotMoveTime>(lastMoveTime+1.5f)) {
                // Prompts are throttled to at most one per 0.9 seconds. Resetting both time stamps
                // afterwards restarts the 1.5 second window.
                if (timeSinceLastNotification>0.9f) {
                    // The localized list is fetched again on each access and may be empty, so this
                    // is checked before picking an index.
                    if (moveText.Count >0)
                        TextManager.DisplayQuick(moveText[UnityEngine.Random.Range(0, moveText.Count)], 0.4f);
                    timeSinceLastNotification = 0;
                    lastMoveTime = Time.realtimeSinceStartup;
                    lastNotMoveTime = Time.realtimeSinceStartup;
                }
            }
        }).EndAfter(timeout)
        .Name("ReactToPlayerNotMovement: " + timeout).SetRealTime(false);
    }

    /// <summary>
    /// Waits until the player is really dead.
    /// </summary>
    protected LevelPhase WaitUntilPlayerReallyDies()
    {
        var timeline = NewPhase();
        timeline.OnStart(() =>
        {
        }).EndCondition(() =>
        {
            // The default duration is -1, so GetProgress stays 0. Without EndAfter, only the
            // player's death ends this phase.
            return flow.IsPlayerReallyDead() || timeline.GetProgress() >= 1f;
        });
        return timeline;
    }

    protected void DisconnectPrompter(string txt)
    {
        // Builds two phases: a 1.5 second temporary view, then a centered chat window with the
        // given text that closes itself once the chat has completed.
        SHGUIview pseudoDisconnectView = (new SHGUItempview(1.5f));
        (pseudoDisconnectView as SHGUItempview).allowCursorDraw = false;
        RunSHApp(pseudoDisconnectView);
        string firstText = "^Fr^Cr" + txt + "^W4";
        SHGUIchatpositioner firstChat = SHGUI.current.GetCenteredChatWindow(firstText, SHGUI.current.GetCenterX(""), SHGUI.current.GetCenterY());
        firstChat.KillOnCompleteChat = true;
        firstChat.PunchIn(0f);
        firstChat.allowCursorDraw = false;
        ImplementedAction(() =>
        {
            return flow.LaunchSHGUIApp(firstChat);
        });
    }

    /// <summary>
    /// Hexes a string.
    /// </summary>
    /// <returns>The string.</returns>
    /// <param name="input">Input.</param>
    public static string HexString(string input)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(SHGUI.NonBreakingSpace);
        // Encodes the string as UTF-16 little-endian, two bytes per character, each byte written
        // as two hex digits between non-breaking spaces. "A" becomes NBSP 41 NBSP 00 NBSP.
        foreach (byte c in System.Text.Encoding.Unicode.GetBytes(input))
        {
            
            sb.Append(String.Format("{0:X2}", c));
            sb.Append(SHGUI.NonBreakingSpace);
        }
        return sb.ToString();
    }

    protected void DisconnectGlitchApp(float timeout, float fill = 1f)
    {
        SHGUIview pseudoDisconnectView = (new SHGUItempview(timeout));
        StringBuilder builder = new StringBuilder();
        // A fixed seed gives the same scatter of error texts on every call. It also resets Unity's
        // shared random state for any code that runs after this.
        UnityEngine.Random.seed = 0;
        // The number of error texts scales with fill: 1000 at fill 1, 500 at fill 0.5.
        for (int i = 0; i < 1000 * fill; i++)
        {
            // The x range is reduced by the text length so that every copy fits on one row of the
            // screen.
            pseudoDisconnectView.AddSubView(new SHGUItext(ErrorString,
                UnityEngine.Random.Range(0, SHGUI.current.resolutionX - ErrorString.Length), UnityEngine.Random.Range(0, SHGUI.current.resolutionY - 1),
                ('r')));
        }
        pseudoDisconnectView.PunchIn(0.95f);
        (pseudoDisconnectView as SHGUItempview).allowCursorDraw = false;
        (pseudoDisconnectView as SHGUItempview).overrideFadeInSpeed = 2f;
        (pseudoDisconnectView as SHGUItempview).overrideFadeInSpeed = float.MaxValue;
        ImplementedAction(() =>
        {
            return flow.LaunchSHGUIApp(pseudoDisconnectView);
        });
    }

    /// <summary>
    /// Adds a sequence of phases: start the audio, show the text animation and wait for it, fade
    /// the audio out, then enable the crosshair.
    /// </summary>
    protected void TextIntro(string text,bool withScrambleOut = true, bool instantKill = false) {
        float segwayTime = 3;
        SHGUIanimationtimeline timeline = new SHGUIanimationtimeline();
        ExecuteFunction(() =>
        {
            flow.PlayAudioInHead(AudioManager.AudioClips["R_Shaping"],1.0f);
        });
        // The text is split on '|'. Each piece shows for 3 seconds, with a 0.3 second gap between
        // pieces but none after the last, so "A|B" takes 6.3 seconds.
        string[] splitSegwayString = text.Split(new char[] { '|' });
        for (int i=0;i< splitSegwayString.Length;i++)
        {
            // A fresh local per iteration, so each OnStart closure keeps its own piece of text.
            string ziom = splitSegwayString[i];
            timeline.NewPhase().OnStart(() =>
            {
                SHGUIview view = new SHGUItempview(segwayTime);
                // Integer division centers the text. On an 80-column screen, a 10-character piece
                // starts at column 35.
                view.x = SHGUI.current.resolutionX / 2 - ziom.Length / 2;
                view.y = SHGUI.current.resolutionY / 2 - 1;
                view.AddSubView(new SHGUIglowtext(ziom, 0, 0, ('w'), segwayTime - 0f, 0));
                timeline.AddSubView(view);
            }).EndAfter(segwayTime);
            
            if (i!= splitSegwayString.Length-1)
            timeline.NewPhase().EndAfter(0.3f);
        }
        // A final empty phase whose end removes the animation timeline.
        timeline.NewPhase().OnEnd(() => {
            timeline.Kill();
        });
        ImplementedAction(() =>
        {
            return flow.PlainTextIntro(timeline, withScrambleOut, instantKill);
        });
        ExecuteFunction(() =>
        {
            flow.FadeOutAudioAndDestroy("audio: R_Shaping", 0.5f);
        });
        ExecuteFunction(() =>
        {
            Crosshair2D.Instance.SetEnabled(true);
        });
    }

    /// <summary>
    /// The chat window is created when the timeline is built, not when this phase is reached. Only
    /// its launch waits for the phase.
    /// </summary>
    protected void ChatIntro(string text, bool interactive = true,int width = 22, bool withScrambleBackground=false, bool withScrambleOut = true, bool instantKill = false)
    {
        var chat = SHGUI.current.GetCenteredChatWindow(text, SHGUI.current.GetCenterX(""), SHGUI.current.GetCenterY(), interactive, width);
        if (withScrambleBackground)
        {
            var o = new SHGUIscrambrect(-32, -12, 32, 12);
            o.overrideFadeOutSpeed = 0;
            chat.AddSubViewBottom(o);
        }
        chat.KillOnCompleteChat = true;
        ImplementedAction(() =>
        {
            return flow.PlainTextIntro(chat, withScrambleOut, instantKill);
        }) ;
    }

    private bool playerMovementIntroDisplayed = false;

    private void ClickThroughPhaseQuarerix(UnityEngine.Object tex, string text, float textdelay, bool withFade = true, float timeOut = -1)
    {
        if (text != null)
        {
            // Empty text is displayed silently and paired with the manual-screenshot sound.
            // Non-empty text uses the normal overlay sound.
            if (text == "")
            {
                DisplayText(text, textdelay, true);
                ExecuteFunction(() =>
                {
                    AudioManager.Instance.PlayClip(AudioManager.AudioClips["ShowNextScreenshotManual"], null, 1.0f, AudioManager.Instance.mixerInterfaceSFX, 128, true	, false, false);
                });
            }
            else
                DisplayText(text, textdelay, false);
        }
        ExecuteFunction(() =>
        {
            // A null texture means returning to the game view: the screenshot fade plays in
            // reverse and the blit source is cleared.
            if (tex != null)
            {
                if (withFade)
                    CameraEffectsManager.Instance["ScreenshotFade"].Play();
                CameraEffectsManager.Instance["StaticPunchWithoutFade"].Reset();
                CameraEffectsManager.Instance["StaticPunchWithoutFade"].Play();
                blitRenderTexture.SrcTexture = (Texture)tex;
            }
            else
            {
                CameraEffectsManager.Instance["StaticPunchWithoutFade"].Reset();
                CameraEffectsManager.Instance["StaticPunchWithoutFade"].Play();
                CameraEffectsManager.Instance["ScreenshotFade"].Play(Utilities.CameraEffects.PlayMode.Reversed);
                blitRenderTexture.SrcTexture = null;
            }
        });
        var phase = NewPhase();
        phase.SetRealTime(true);
        // Advances on a click, or on a Status.None result from ClickToContinue. In both cases it
        // also waits until at least timeOut real seconds have passed, and the default of -1 means
        // no minimum.
        phase.EndCondition(() =>
        {
            Status status = flow.ClickToContinue();
            bool b = true;
            if (phase.timer < timeOut)
                b = false;
            if (status == Status.Success || status == Status.None)
                return b;
            return false;
        });
    }

    BlitRenderTexture blitRenderTexture;
    UnityEngine.Object[] screenshots;
    int currentScreenshotID = 0; 
    /// <summary>
    /// Must be called before the screenshot helpers, which use screenshots and blitRenderTexture
    /// without checking for null. Returns how many assets were loaded from the Resources folder.
    /// </summary>
    protected int PrepareScreenshots(string folderName)
    {
        screenshots = Resources.LoadAll(folderName);
        blitRenderTexture = QualityEffectReferencer.Instance.BlitRenderTextureEffect as BlitRenderTexture;
        return screenshots.Length;
    }

    protected Texture ShowNextScreenshot(string text,bool autoProgress=false, float speed=0.1f, float clickDelay=-1)
    {
        // This is enabled when the timeline is built, not when its phase runs.
        blitRenderTexture.enabled = true;
        Texture t = null;
        

        // The index is advanced before it is read. The first call shows element 1, and element 0
        // is only reached through ShowCurrentScreenshot.
        currentScreenshotID++;
        // Past the last screenshot, null is returned and no phases are added.
        if (currentScreenshotID > screenshots.Length - 1)
        {
            return null;
        }
        t = (Texture)screenshots[currentScreenshotID];
        // Auto progress shows the screenshot and waits speed real seconds. Otherwise it waits for
        // a click, optionally no sooner than clickDelay.
        if (autoProgress)
        {
            ExecuteFunction(() =>
            {
                if (t != null)
                {
                    blitRenderTexture.SrcTexture = t;
                    CameraEffectsManager.Instance["ScreenshotFade"].Play();
                    CameraEffectsManager.Instance["StaticPunchWithoutFade"].Reset();
                    CameraEffectsManager.Instance["StaticPunchWithoutFade"].Play();
                }
                else
                {
                    blitRenderTexture.SrcTexture = null;
                }
            });
            WaitRealtime(speed);
        }
        else
        {
            ClickThroughPhaseQuarerix(t, text, 2000,true, clickDelay);
        }
        return t;
    }

    /// <summary>
    /// Shows the screenshot at the current index without advancing it.
    /// </summary>
    protected Texture ShowCurrentScreenshot(string text, bool withFade=true, float clickDelay = -1)
    {
        if (currentScreenshotID > screenshots.Length - 1)
        {
            return null;
        }
        ClickThroughPhaseQuarerix(screenshots[currentScreenshotID], text, 2000,withFade, clickDelay);
        return (Texture)screenshots[currentScreenshotID];
        
    }

    protected Texture ShowGameView(string text = null, bool autoProgress = false)
    {
        // Auto progress clears and disables the screenshot blit in one instant phase. Otherwise
        // the same transition happens through the click-through path with a null texture.
        if (autoProgress)
        {
            ExecuteFunction(() =>
            {
                CameraEffectsManager.Instance["ScreenshotFade"].Reset();
                CameraEffectsManager.Instance["StaticPunchWithoutFade"].Reset();
                CameraEffectsManager.Instance["StaticPunchWithoutFade"].Play();
                blitRenderTexture.SrcTexture = null;
                blitRenderTexture.enabled = false;
            });
        }
        else
        {
            ClickThroughPhaseQuarerix(null, text, 2000, true);
        }
        return null;
    }



    /*Misc*/

    protected LevelPhase DisplayFigletText(string text, float singleWordTime = 0.4f, float delayBetweenWords = 0.3f, bool withOutline = false, FigletFontType font = FigletFontType.Banner3, bool blockPlayersActions=true)
    {
        // The animation is built at call time. The returned phase waits while the SHGUI app runs
        // and blocks looking and player actions as requested.
        SHGUIanimationtimeline timeline = new SHGUIanimationtimeline() { KillOnFinish = true, dontDrawViewsBelow = false };
        timeline.DisplayFigletText(text, singleWordTime, delayBetweenWords, withOutline, font);
        return RunSHApp(timeline,blockPlayersActions, blockPlayersActions);
    }

    /// <summary>
    /// Adds one instant phase that puts the animation on top and moves on at once. The timeline
    /// does not wait for the text to finish. With clearAferwards the animation leaves the screen
    /// when it ends.
    /// </summary>
    protected void DisplayFigletTextAndDontWait(string text, float singleWordTime = 0.4f, float delayBetweenWords = 0.3f, bool withOutline = false, FigletFontType font = FigletFontType.Banner3, bool clearAferwards = true)
    {
        ExecuteFunction(() =>
        {
            SHGUIanimationtimeline timeline = new SHGUIanimationtimeline() { KillOnFinish = clearAferwards, dontDrawViewsBelow = false };
            timeline.DisplayFigletText(text, singleWordTime, delayBetweenWords, withOutline, font);
            flow.PrepareForRunningSHApp(true, true);
            SHGUI.current.AddViewOnTop(timeline);
			flow.ReleasePlayerLookAt();
        });
    }

    protected void Punch()
    {
        ExecuteFunction(() =>
        {
            CameraEffectsManager.Instance["RedTextPunch"].Play();
        });
    }

    protected void BlackSegway(string txt="")
    {
        // Only the first play of a level outside challenges gets the text segway and the realtime
        // hotswitch effect. Later plays and challenges only fade in.
        if (LevelSetup.CurrentLevelPlayCount == 0 && GameplayModifiers.CurrentChallenge==null)
        {
            StandardFadeIn();
            IntroTextSegway(txt);
            Interpolator("HotswitchRealtime");
        }
        else
        {
			StandardFadeIn();
        }
    }

    protected void StaticPunch()
    {
        Interpolator("StaticPunch");
        ExecuteFunction(() =>
        {
            AudioManager.Instance.PlayClip(AudioManager.AudioClips["Sounds/Source/R_Glitch_0"], null, 1.0f, AudioManager.Instance.mixerInterfaceSFX, 128, true	, false, false);
        });
    }

    protected void InitEndless()
    {
        // The lookup happens when the timeline is built. If no EndlessControl exists at that
        // point, the phase does nothing.
        EndlessControl endless = GameObject.FindObjectOfType<EndlessControl>();
        ExecuteFunction(() =>
        {
            if (endless != null)
                endless.StartEndless();
        });
    }
}
