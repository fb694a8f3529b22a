/*
 * Runs an in-game developer console that pauses time while open and turns typed characters into
 * commands. Update collects the frame's typed text, applies backspaces, and treats carriage return
 * as submit and a backtick or Escape as exit. It queries the game's command registry for
 * completions, shows up to four of them, and executes only once the first word matches the
 * selected completion. Output is wrapped into a buffer of the last 16 lines. Up and Down walk the
 * command history. Kill clears the static instance and releases the forced time scale. Attributed
 * methods expose console commands such as cls, print, nextLevel, exit, restart and hotswitch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts;
using System.Text;
using static Assets.Scripts.SHConsoleCommands;

[SHConsoleCommand(Object = "Instance")]
public class AppSHConsole : SHGUIappbase
{
    private string inputCommand = "";
    private string autocompleteCommand = "";
    private SHGUItext textField;
    private SHGUItext autocompleteTextField;

    private int autocompleteIndex = 0;

    /// <summary>
    /// -1 means not browsing history. 0 is the most recent command. Any typing or left/right arrow
    /// resets it.
    /// </summary>
    private int commandBufferIndex = -1;

    private bool exit = false;

    public static AppSHConsole Instance;
    private List<string> outputBuffer = new List<string>();
    private SHGUItext outputTextField;
    /// <summary>
    /// Wrapped output keeps at most this many lines, dropping the oldest first.
    /// </summary>
    private const int outputTextFieldSize = 16;
    private const int outputTextFieldWidth = 59;

    public bool PlayGameMenuOutOnExit = false;

    public AppSHConsole() : base("SHConsole", true)
    {
        AppSHConsole.Instance = this;
        // The suggestion field and the input field share the same row, six lines above the bottom,
        // between the two divider lines.
        this.autocompleteTextField = this.AddSubView(new SHGUItext("", 1, SHGUI.current.resolutionY - 6, '5', false)) as SHGUItext;
        this.textField = this.AddSubView(new SHGUItext("", 1, SHGUI.current.resolutionY - 6, 'F', false)) as SHGUItext;
        this.outputTextField = this.AddSubView(new SHGUItext("", 1, 1, 'A', false)) as SHGUItext;        

        this.AddSubView(new SHGUIline(0, SHGUI.current.resolutionX - 1, SHGUI.current.resolutionY - 5, true, 'z').SetStyle("├─┤"));
        this.AddSubView(new SHGUIline(0, SHGUI.current.resolutionX - 1, SHGUI.current.resolutionY - 7, true, 'z').SetStyle("├─┤"));
        // Time is frozen while the console is open, and Kill sets the value back to -1.
        TimeControl.forcedTimeScale = 0;
    }

    public override void Update()
    {
        base.Update();
        
        bool enterPressed = false;
        if (Input.inputString.Length > 0)
        {
            this.inputCommand += Input.inputString;
            this.commandBufferIndex = -1;
        }

        // Each backspace character removes itself and the character before it, and i steps back so
        // the loop resumes at the right place: "ab\bc" becomes "ac". A leading backspace just
        // removes itself.
        for (int i = 0; i < inputCommand.Length; i++)
        {
            if (inputCommand[i].Equals('\u0008'))
            {
                inputCommand = inputCommand.Remove(i--, 1);
                if (i >= 0)
                    inputCommand = inputCommand.Remove(i--, 1);
            }
        }

        // Everything from the first carriage return onward is dropped and counted as a submit. A
        // backtick met before it closes the console.
        for (int i = 0; i < inputCommand.Length; i++)
        {
            if (inputCommand[i].Equals('\r'))
            {
                inputCommand = inputCommand.Remove(i, inputCommand.Length - i);
                enterPressed = true;
                break;
            }

            else if (inputCommand[i].Equals('`'))
            {
                this.exit = true;
                break;
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            this.exit = true;
        }

        if (this.exit)
        {
            Kill();
            // Input axes are reset so the closing key does not also reach the game.
            Input.ResetInputAxes();
            return;
        }

        // The cursor blinks with sin(t*10), which gives a period of about 0.63 seconds.
        string cursor = Mathf.Sin(Time.realtimeSinceStartup * 10) > 0f ? "_" : "";
        List<string> autocompleteStrings = SHGame.Instance.ConsoleCommands.AutoComplete(this.inputCommand);
        if (autocompleteStrings.Count > 0)
        {
            // The stored index can be out of range after arrow presses or when the suggestion list
            // shrinks, so it is clamped every frame.
            if (this.autocompleteIndex < 0) this.autocompleteIndex = 0;
            if (this.autocompleteIndex >= autocompleteStrings.Count) this.autocompleteIndex = autocompleteStrings.Count - 1;
            this.autocompleteCommand = autocompleteStrings[this.autocompleteIndex].Split(' ')[0];
            // If the selected completion no longer extends the typed text, selection jumps back to
            // the first suggestion.
            if (!this.autocompleteCommand.StartsWith(this.inputCommand))
            {
                this.autocompleteIndex = 0;
                this.autocompleteCommand = autocompleteStrings[this.autocompleteIndex].Split(' ')[0];
            }

            StringBuilder sb = new StringBuilder();
            // Shows up to four suggestions starting at the selected one, with a blank line after
            // the first.
            for (int i = this.autocompleteIndex; i < autocompleteStrings.Count && (i - this.autocompleteIndex < 4); i++)
            {
                if(i == this.autocompleteIndex + 1)
                {
                    sb.AppendLine();
                }
                sb.AppendLine(autocompleteStrings[i]);
            }

            this.autocompleteTextField.text = sb.ToString();
        }

        else
        {
            this.autocompleteTextField.text = "";
            this.autocompleteCommand = "";
        }

        // Enter runs the command only when its first word equals the selected completion.
        // Otherwise Enter fills in the completion: if that is "restart", typing "rest" and Enter
        // gives "restart", and a second Enter runs it.
        if(enterPressed && !string.IsNullOrEmpty(this.inputCommand) && this.inputCommand.Split(' ')[0].Equals(this.autocompleteCommand))
        {
            this.AppendLine(this.inputCommand);
            ExecutionResult result = SHGame.Instance.ConsoleCommands.Execute(this.inputCommand);
            if (!string.IsNullOrEmpty(result.Message))
                this.AppendLine(result.Message);
            this.inputCommand = "";
            this.commandBufferIndex = -1;
        }

        else if (enterPressed && !string.IsNullOrEmpty(this.autocompleteCommand))
        {
            this.inputCommand = this.autocompleteCommand;
        }

        this.textField.text = this.inputCommand + cursor;

        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            autocompleteIndex++;
            commandBufferIndex = -1;
        }
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            autocompleteIndex--;
            commandBufferIndex = -1;
        }
        if (Input.GetKeyDown(KeyCode.UpArrow) && SHGame.Instance.ConsoleCommands.CommandBuffer.Count > 0)
        {
            commandBufferIndex++;
            commandBufferIndex = Mathf.Clamp(commandBufferIndex, 0, SHGame.Instance.ConsoleCommands.CommandBuffer.Count - 1);
            // History is read from the end, so with [a, b, c] the first Up shows c and the second
            // shows b. The index is clamped at the oldest entry.
            this.inputCommand = SHGame.Instance.ConsoleCommands.CommandBuffer[SHGame.Instance.ConsoleCommands.CommandBuffer.Count - (commandBufferIndex + 1)];
        }
        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            // Down stops at the newest entry and never returns to an empty line.
            if (commandBufferIndex > 0)
            {
                commandBufferIndex--;
                this.inputCommand = SHGame.Instance.ConsoleCommands.CommandBuffer[SHGame.Instance.ConsoleCommands.CommandBuffer.Count - (commandBufferIndex + 1)];
            }
        }

        this.RefreshOutputTextField();
        // Resetting axes every frame keeps keystrokes from driving the game while the console is
        // open.
        Input.ResetInputAxes();
    }

    private void RefreshOutputTextField()
    {
        StringBuilder sb = new StringBuilder();
        for(int i = 0; i < outputBuffer.Count; i++)
        {
            sb.AppendLine(outputBuffer[i]);
        }

        this.outputTextField.text = sb.ToString();
    }

    private void AppendLine(string line)
    {
        bool first = true;
        // Splits long text into 59-character rows, with only the first row prefixed "> ". A
        // 130-character line becomes 59, 59 and 12 characters.
        while (line.Length+1 > outputTextFieldWidth)
        {
            string firstLine = line.Substring(0, outputTextFieldWidth);
            line = line.Substring(outputTextFieldWidth, line.Length - outputTextFieldWidth);
            this.outputBuffer.Add(first ? "> " + firstLine : firstLine);
            first = false;
        }
        this.outputBuffer.Add(first ? "> " + line : line);
        while (this.outputBuffer.Count > outputTextFieldSize)
        {
            this.outputBuffer.RemoveAt(0);
        }

    }

    public override void Kill()
    {
        base.Kill();
        // The instance check makes a repeated Kill skip the time-scale restore and the camera
        // effect.
        if (AppSHConsole.Instance != null)
        {
            AppSHConsole.Instance = null;
            TimeControl.forcedTimeScale = -1;
            if (this.PlayGameMenuOutOnExit) Utilities.CameraEffects.CameraEffectsManager.Instance["GameMenuIn"].Play(Utilities.CameraEffects.PlayMode.Reversed);
        }
    }

    [SHConsoleCommand(Alias = "cls")]
    public void ClearCommandBuffer()
    {
        this.outputBuffer.Clear();
    }

    [SHConsoleCommand(Alias = "print")]
    public void PrintString(string text)
    {
        this.AppendLine(text);
    }

    [SHConsoleCommand(Alias = "nextLevel")]
    public void NextLevel()
    {
        Kill();
        SHGUI.current.TurnBackgroundOn(true);
        LevelSetup.UnlockNextLevel();
        SHGUI.current.LaunchLevelViaApp(LevelSetup.GetNextLevelInfo(), 1f);
    }

    [SHConsoleCommand(Alias = "exit")]
    public void ExitLevel()
    {
        Kill();
        // The current level is saved as the last played one before returning to the menu.
        SaveManager.Instance.SaveData["lastPlayedLevel"] = LevelSetup.CurrentLevelInfo;
        SaveManager.Instance.Save();
        SHGUI.current.TurnBackgroundOn(true);
        SHGUI.current.LaunchLevelViaApp("SHMenu");
    }

    [SHConsoleCommand(Alias = "restart")]
    public void RestartLevel()
    {
        Kill();
        LevelSetup.RestartLevel();
    }

	[SHConsoleCommand(Alias = "hotswitch")]
	public void Hotswitch(){
		// Creates a TeleportPower object when none exists. Otherwise it marks the existing one
		// ready.
		if (TeleportPower.Instance == null) {
			GameObject go = new GameObject("TeleportPower");
			go.AddComponent<TeleportPower> ();
		} else {
			TeleportPower.Instance.SetReady ();
		}
	}
}
