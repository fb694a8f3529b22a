/*
 * Keeps mouse sensitivity, inversion and rebindable key bindings in a ControlsSettings INI section
 * and applies them to a CustomInputDeviceProfile. Load stores the parser and builds the
 * display-name tables. SetProfile must follow it, because it reads the sensitivity values and each
 * rebindable mapping's key through that parser and replaces each such mapping's source with a
 * key-code button. ChangeMapping rebinds one action at runtime, first clearing whichever other
 * mapping already uses the new key, and Save writes the current sources back. While loading and
 * rebinding, the code keeps arrow-key flags for the movement actions and a changed-flag for the
 * skill button current in public fields.
 */
using InControl;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SHControlsSettings : ISHSettings
{

    private const string SectionName = "ControlsSettings";

    /// <summary>
    /// Short key labels keyed by KeyCode name; filled once by PrepareButtonsTranslation and not
    /// read anywhere inside this class.
    /// </summary>
    public Dictionary<string, string> Translation = null;

    /// <summary>
    /// Both sensitivities are clamped to 0.5–2.0 when loaded, and Save writes them back unchanged.
    /// </summary>
    public float Sensitivity = 1.0f;
    public float GamepadSensitivity = 1.0f;
    public CustomInputDeviceProfile customProfileInstance;
    public bool Invert = false;
    /// <summary>
    /// Key names read from the INI for every rebindable mapping, in load order; ChangeMapping uses
    /// it to detect a key that is already taken. It can hold duplicates, and Remove drops only the
    /// first copy.
    /// </summary>
    public List<string> KeyUsed;

    /// <summary>
    /// Each flag is true when its movement action is bound to a key whose name contains "Arrow";
    /// CheckIfArrowsAreBind maintains them.
    /// </summary>
    public bool LArrow;
    public bool RArrow;
    public bool UArrow;
    public bool DArrow;
    /// <summary>
    /// Set when the Use Skill key differs from the one last stored in OldSkillButton; on the first
    /// load OldSkillButton is null, so this starts out true.
    /// </summary>
    public bool SkillButtonChanged;
    public string OldSkillButton;

    // reader and writer of the file to save changes
    INIParser INIParser;
    /// <summary>
    /// Longer display names used by GetReadableKeyName; only PrepareButtonsTranslation builds it,
    /// so it stays null until Load has run.
    /// </summary>
    Dictionary<string, string> readableTranslation;

    public void Compare()
    {

    }

    public void Copy()
    {

    }

    public void Undo()
    {

    }

    /// <summary>
    /// Must run before SetProfile, which reads through the stored parser. The tables are only built
    /// while Translation is null, so a second Load keeps the first tables.
    /// </summary>
    public void Load(INIParser parser)
    {
        INIParser = parser;
        PrepareButtonsTranslation();
    }

    // load settings from dedicated controls profile that was already shared with current input device (set up in input manager
    public void SetProfile(CustomInputDeviceProfile inCcustomProfileInstance)
    {
        // KeyUsed is rebuilt from scratch each time a profile is set, so names from an earlier
        // profile do not linger.
        customProfileInstance = inCcustomProfileInstance;
        KeyUsed = new List<string>();
        LoadSettings();
    }

    // load mouse settings and keys settings into input profile
    public void LoadSettings()
    {
        LoadMouseSetting();
        LoadKeys();
    }

    private void LoadMouseSetting()
    {
        // Missing entries read as 1.0; stored values are clamped, so 3.0 becomes 2.0 and 0.2
        // becomes 0.5.
        Sensitivity = Mathf.Clamp(INIParser.ReadValue(SectionName, "Sensitivity", 1.0f), 0.5f, 2.0f);
        GamepadSensitivity = Mathf.Clamp(INIParser.ReadValue(SectionName, "GamepadSensitivity", 1.0f), 0.5f, 2.0f);
        Invert = INIParser.ReadValue(SectionName, "Invert", false);
    }

    private void LoadKeys()
    {
        string keys = "";

        // Read key in INI file to assign it to the right action
        foreach (var c in customProfileInstance.AnalogMappings)
        {
            // The current source's name is the fallback when the INI has no entry: the type name
            // for unrecognised sources, the key name for key-code sources, the axis query for
            // mouse axes and the bare button number for mouse buttons.
            string key = c.Source.GetType().ToString();
            if (c.Source.GetType() == typeof(UnityKeyCodeSource))
                key = (c.Source as UnityKeyCodeSource).GetName(0);
            else if (c.Source.GetType() == typeof(UnityMouseAxisSource))
                key = (c.Source as UnityMouseAxisSource).MouseAxisQuery; 
            else if(c.Source.GetType() == typeof(UnityMouseButtonSource))
                key = (c.Source as UnityMouseButtonSource).ButtonId.ToString(); 


            // Non-rebindable mappings keep their source and are not recorded in KeyUsed.
            if (c.RebindableKey)
            {
                keys = INIParser.ReadValue(SectionName, c.Handle, key);
                // Only analog mappings feed the flags here. Movement handles go to the arrow check
                // and every other handle goes to the skill check, which ignores all handles except
                // Use Skill.
                if (c.MoveKey)
                    CheckIfArrowsAreBind(c.Handle, keys);
                else 
                    CheckIfSkillButtonChanged(c.Handle, keys);
                KeyUsed.Add(keys);
                // An empty stored value leaves the action unbound through the no-argument
                // KeyCodeButton. Otherwise GetKeyCode resolves the name, falling back first to the
                // source's own name and then to F15.
                customProfileInstance[c.Handle].Source = keys == "" ? CustomInputDeviceProfile.KeyCodeButton() : CustomInputDeviceProfile.KeyCodeButton(GetKeyCode(keys, key));

            }
        }

        foreach (var c in customProfileInstance.ButtonMappings)
        {

            // Same naming as the analog loop, except that mouse buttons become "Mouse" plus the
            // id; button 0 gives "Mouse0", a KeyCode name that GetKeyCode can resolve.
            string key = c.Source.GetType().ToString();
            if (c.Source.GetType() == typeof(UnityKeyCodeSource))
                key = (c.Source as UnityKeyCodeSource).GetName(0);
            else if (c.Source.GetType() == typeof(UnityMouseAxisSource))
                key = (c.Source as UnityMouseAxisSource).MouseAxisQuery;
            else if (c.Source.GetType() == typeof(UnityMouseButtonSource))
                key = "Mouse" + (c.Source as UnityMouseButtonSource).ButtonId;

            if (c.RebindableKey)
            {
                keys = INIParser.ReadValue(SectionName, c.Handle, key);
                KeyUsed.Add(keys);
                customProfileInstance[c.Handle].Source = keys == "" ? CustomInputDeviceProfile.KeyCodeButton() : CustomInputDeviceProfile.KeyCodeButton(GetKeyCode(keys, key));
            }

        }
    }

    public void CheckIfArrowsAreBind(string buttonHandle, string buttonKey)
    {
        // This is a substring test: "UpArrow" sets the flag, while "W" or "" clears it. Handles
        // other than the four movement actions change nothing.
        bool isArrow = buttonKey.Contains("Arrow");

        if (buttonHandle.Equals("Move Forward"))
            UArrow = isArrow;
        else if (buttonHandle.Equals("Move Back"))
            DArrow = isArrow;
        else if (buttonHandle.Equals("Move Left"))
            LArrow = isArrow;
        else if (buttonHandle.Equals("Move Right"))
            RArrow = isArrow;
    }

    public void CheckIfSkillButtonChanged(string buttonHandle, string buttonKey)
    {
        // The comparison runs before the handle check, but the flag and OldSkillButton change only
        // for Use Skill, so rebinding any other action leaves them alone.
        bool isSameAsPrevious = buttonKey.Equals(OldSkillButton);

        if (buttonHandle.Equals("Use Skill"))
        {
            SkillButtonChanged = !isSameAsPrevious;
            OldSkillButton = buttonKey; // update old skill button
        }
    }

    // get Unity KeyCode from key name
    public UnityEngine.KeyCode GetKeyCode(string keyCode, string defaultKeyCode)
    {
        // F15 doubles as the "nothing found yet" marker. An exact match for keyCode wins wherever
        // it sits in the enum. defaultKeyCode is used only while nothing has matched, and F15 is
        // returned when neither matches; for example, keyCode "Foo" with default "W" returns
        // KeyCode.W.
        UnityEngine.KeyCode code = UnityEngine.KeyCode.F15;
        foreach (UnityEngine.KeyCode tmpCode in Enum.GetValues(typeof(UnityEngine.KeyCode)))
        {
            if (tmpCode.ToString() == keyCode)
                code = tmpCode;
            
            if (code == UnityEngine.KeyCode.F15 && tmpCode.ToString() == defaultKeyCode) // if key doesn't exist, bind default key setting for this action
                code = tmpCode;
        }
        return code;
    }

    public void Save(INIParser parser)
    {
        parser.WriteValue(SectionName, "Sensitivity", Sensitivity.ToString());
        parser.WriteValue(SectionName, "GamepadSensitivity", GamepadSensitivity.ToString());
        parser.WriteValue(SectionName, "Invert", Invert.ToString());

        foreach (var c in customProfileInstance.AnalogMappings)
        {
            // Each rebindable mapping is written under its handle with its current source's name,
            // using the same naming as the analog loop in LoadKeys; non-rebindable mappings are
            // not written.
            string key = c.Source.GetType().ToString();
            if(c.Source.GetType() == typeof(UnityKeyCodeSource))
                key = (c.Source as UnityKeyCodeSource).GetName(0);
            else if (c.Source.GetType() == typeof(UnityMouseAxisSource))
                key = (c.Source as UnityMouseAxisSource).MouseAxisQuery;
            else if(c.Source.GetType() == typeof(UnityMouseButtonSource))
                key = (c.Source as UnityMouseButtonSource).ButtonId.ToString(); 

            if (c.RebindableKey)
                parser.WriteValue(SectionName, c.Handle, key);
        }
        foreach (var c in customProfileInstance.ButtonMappings)
        {

            // In this loop a mouse button is written as the bare button number.
            string key = c.Source.GetType().ToString();
            if (c.Source.GetType() == typeof(UnityKeyCodeSource))
                key = (c.Source as UnityKeyCodeSource).GetName(0);
            else if (c.Source.GetType() == typeof(UnityMouseAxisSource))
                key = (c.Source as UnityMouseAxisSource).MouseAxisQuery;
            else if (c.Source.GetType() == typeof(UnityMouseButtonSource))
                key = (c.Source as UnityMouseButtonSource).ButtonId.ToString();

            if (c.RebindableKey)
                parser.WriteValue(SectionName, c.Handle, key);

        }
    }

    // clear all key binded to this key
    private void ClearKeybind(string key)
    {
        // Only the first mapping whose source name equals key is cleared. Analog mappings are
        // searched before button mappings, and the method returns as soon as one is cleared.
        foreach (var c in customProfileInstance.AnalogMappings)
        {
            string k = c.Source.GetType().ToString();
            if (c.Source.GetType() == typeof(UnityKeyCodeSource))
                k = (c.Source as UnityKeyCodeSource).GetName(0);
            else if (c.Source.GetType() == typeof(UnityMouseAxisSource))
                k = (c.Source as UnityMouseAxisSource).MouseAxisQuery;
            else if (c.Source.GetType() == typeof(UnityMouseButtonSource))
                k = (c.Source as UnityMouseButtonSource).ButtonId.ToString();

            if (k == key)
            {
                // Passing "" resets the matching arrow flag to false. For Use Skill it stores ""
                // as the old skill key and marks the skill as changed if it was bound.
                if (c.MoveKey)
                    CheckIfArrowsAreBind(c.Handle, ""); // clear meaning
                else
                    CheckIfSkillButtonChanged(c.Handle, "");
                customProfileInstance[c.Handle].Source = CustomInputDeviceProfile.KeyCodeButton();
                return;
            }
        }
        foreach (var c in customProfileInstance.ButtonMappings)
        {
            // Mouse buttons are named "Mouse" plus the id here, which matches KeyCode names such
            // as Mouse0.
            string k = c.Source.GetType().ToString();
            if (c.Source.GetType() == typeof(UnityKeyCodeSource))
                k = (c.Source as UnityKeyCodeSource).GetName(0);
            else if (c.Source.GetType() == typeof(UnityMouseAxisSource))
                k = (c.Source as UnityMouseAxisSource).MouseAxisQuery;
            else if (c.Source.GetType() == typeof(UnityMouseButtonSource))
                k = "Mouse" + (c.Source as UnityMouseButtonSource).ButtonId;

            if (k == key)
            {
                customProfileInstance[c.Handle].Source = CustomInputDeviceProfile.KeyCodeButton();
                return;
            }
        }
        return;
    }

    public string GetReadableKeyName(string buttonHandle)
    {
        // A readableTranslation entry wins; otherwise the raw KeyCode name is shown. The result is
        // upper-cased, so Mouse0 gives "LEFT CLICK", W gives "W" and an unbound action gives "".
        string key = GetKey(buttonHandle);
        string readable;
        if(!readableTranslation.TryGetValue(key, out readable))
            readable = key;
        return readable.ToUpper();
    }

    public string GetReadableMovementKeys()
    {
        // Returns the four names separated by spaces, in forward, back, left, right order, e.g. "W
        // S A D".
        return GetReadableKeyName("Move Forward") + " " + GetReadableKeyName("Move Back") + " " + GetReadableKeyName("Move Left") + " " + GetReadableKeyName("Move Right");
    }

    public string GetKey(string buttonHandle)
    {
        string key = "";
        // Analog mappings are searched first. For the first handle match the source is cast to
        // UnityKeyCodeSource, so a source of any other type throws InvalidCastException. The
        // result is the first KeyCode's name, or "" for an empty list or an unknown handle.
        foreach (var c in customProfileInstance.AnalogMappings)
        {
            if (c.Handle != buttonHandle)
                continue;
            else
            {

                UnityKeyCodeSource k = (UnityKeyCodeSource)customProfileInstance[c.Handle].Source;
                key = k.KeyCodeList.Length > 0 ? k.KeyCodeList[0].ToString() : "";
                return key;
            }
        }
        foreach (var c in customProfileInstance.ButtonMappings)
        {
            if (c.Handle != buttonHandle)
                continue;
            else
            {

                UnityKeyCodeSource k = (UnityKeyCodeSource)customProfileInstance[c.Handle].Source;
                key = k.KeyCodeList.Length > 0 ? k.KeyCodeList[0].ToString() : "";
                return key;

            }
        }
        return key;
    }

    public bool ChangeMapping(string newKey, string oldKey, string buttonHandle)
    {
        // The clash check runs before the new source is installed, so ClearKeybind cannot match
        // this action by its new key and clears only the other action holding it.
        TestIfKeyIsUsed(newKey, oldKey);
        // The action's handle is passed as the fallback name, so an unknown newKey resolves to a
        // real key only if the handle itself is a KeyCode name; otherwise it becomes F15.
        customProfileInstance[buttonHandle].Source = CustomInputDeviceProfile.KeyCodeButton(GetKeyCode(newKey, customProfileInstance[buttonHandle].Handle));
        // Here the flags are updated for both mapping kinds, whereas LoadKeys updates them only
        // for analog mappings.
        if (customProfileInstance[buttonHandle].MoveKey)
            CheckIfArrowsAreBind(customProfileInstance[buttonHandle].Handle, newKey);
        else
            CheckIfSkillButtonChanged(customProfileInstance[buttonHandle].Handle, newKey);
        return true;
    }

    private void TestIfKeyIsUsed(string newKey, string oldKey)
    {
        // newKey is turned into a KeyCode with an empty fallback, so an unknown name becomes F15
        // and clears whatever is bound to F15.
        if (KeyUsed.Contains(newKey))
        {
            UnityEngine.KeyCode key = GetKeyCode(newKey, "");
            ClearKeybind(key.ToString());
        }
        // Only the first occurrence of oldKey is removed, and newKey is appended even if it is
        // already present.
        KeyUsed.Remove(oldKey);
        KeyUsed.Add(newKey);
    }

    // fill a dictionary with key name as in unity and its readable translation to be displayed in pause menu
    private void PrepareButtonsTranslation()
    {
        // The tables are built once, because a second round of Dictionary.Add calls would throw on
        // duplicate keys. Both tables are keyed by KeyCode name: Translation holds short labels
        // and readableTranslation holds longer ones.
        if (Translation == null)
        {
            Translation = new Dictionary<string, string>();

            Translation.Add("Mouse0", "LMB");
            Translation.Add("Mouse1", "RMB");
            Translation.Add("Escape", "ESC");
            Translation.Add("UpArrow", "UArrow");
            Translation.Add("DownArrow", "DArrow");
            Translation.Add("RightArrow", "RArrow");
            Translation.Add("LeftArrow", "LArrow");
            Translation.Add("Backspace", "BACKSPC");
            Translation.Add("KeypadPeriod", ".");
            Translation.Add("KeypadDivide", "/");
            Translation.Add("KeypadMultiply", "*");
            Translation.Add("KeypadMinus", "-");
            Translation.Add("KeypadPlus", "+");
            Translation.Add("KeypadEnter", "Enter");
            Translation.Add("KeypadEquals", "=");
            Translation.Add("Exclaim", "!");
            Translation.Add("DoubleQuote", "“”");
            Translation.Add("Hash", "#");
            Translation.Add("Dollar", "$");
            Translation.Add("Ampersand", "&");
            Translation.Add("Quote", "“");
            Translation.Add("LeftParen", "(");
            Translation.Add("RightParen", ")");
            Translation.Add("Asterisk", "*");
            Translation.Add("Plus", "+");
            Translation.Add("Comma", ",");
            Translation.Add("Minus", "-");
            Translation.Add("Period", ".");
            Translation.Add("Slash", "/");
            Translation.Add("Colon", ":");
            Translation.Add("Semicolon", ";");
            Translation.Add("Less", "<");
            Translation.Add("Equals", "=");
            Translation.Add("Greater", ">");
            Translation.Add("Question", "?");
            Translation.Add("At", "@");
            Translation.Add("LeftBracket", "[");
            Translation.Add("RightBracket", "]");
            Translation.Add("Caret", "^");
            Translation.Add("Underscore", "_");
            Translation.Add("BackQuote", "`");

            Translation.Add("RightShift", "RShift");
            Translation.Add("LeftShift", "LShift");
            Translation.Add("RightControl", "RCtrl");
            Translation.Add("LeftControl", "LCtrl");
            Translation.Add("RightAlt", "RAlt");
            Translation.Add("LeftAlt", "LAlt");
            Translation.Add("LeftCommand", "LCmd");
            Translation.Add("LeftApple", "LApple");
            Translation.Add("LeftWindows", "LWin");
            Translation.Add("RightCommand", "RCmd");
            Translation.Add("RightApple", "RApple");
            Translation.Add("RightWindows", "RWin");


            // Built in the same branch, so it exists only if Translation was null when Load ran.
            readableTranslation = new Dictionary<string, string>();

            readableTranslation.Add("Mouse0", "Left Click");
            readableTranslation.Add("Mouse1", "Right Click");
            readableTranslation.Add("Escape", "Escape");
            readableTranslation.Add("UpArrow", "Up");
            readableTranslation.Add("DownArrow", "Down");
            readableTranslation.Add("RightArrow", "Right");
            readableTranslation.Add("LeftArrow", "Left");
            readableTranslation.Add("Backspace", "Backspace");
            readableTranslation.Add("KeypadPeriod", ".");
            readableTranslation.Add("KeypadDivide", "/");
            readableTranslation.Add("KeypadMultiply", "*");
            readableTranslation.Add("KeypadMinus", "-");
            readableTranslation.Add("KeypadPlus", "+");
            readableTranslation.Add("KeypadEnter", "Enter");
            readableTranslation.Add("KeypadEquals", "=");
            readableTranslation.Add("Exclaim", "!");
            readableTranslation.Add("DoubleQuote", "“”");
            readableTranslation.Add("Hash", "#");
            readableTranslation.Add("Dollar", "$");
            readableTranslation.Add("Ampersand", "&");
            readableTranslation.Add("Quote", "“");
            readableTranslation.Add("LeftParen", "(");
            readableTranslation.Add("RightParen", ")");
            readableTranslation.Add("Asterisk", "*");
            readableTranslation.Add("Plus", "+");
            readableTranslation.Add("Comma", ",");
            readableTranslation.Add("Minus", "-");
            readableTranslation.Add("Period", ".");
            readableTranslation.Add("Slash", "/");
            readableTranslation.Add("Colon", ":");
            readableTranslation.Add("Semicolon", ";");
            readableTranslation.Add("Less", "<");
            readableTranslation.Add("Equals", "=");
            readableTranslation.Add("Greater", ">");
            readableTranslation.Add("Question", "?");
            readableTranslation.Add("At", "@");
            readableTranslation.Add("LeftBracket", "[");
            readableTranslation.Add("RightBracket", "]");
            readableTranslation.Add("Caret", "^");
            readableTranslation.Add("Underscore", "_");
            readableTranslation.Add("BackQuote", "`");

            readableTranslation.Add("RightShift", "Right Shift");
            readableTranslation.Add("LeftShift", "Left Shift");
            readableTranslation.Add("RightControl", "Right Control");
            readableTranslation.Add("LeftControl", "Left Control");
            readableTranslation.Add("RightAlt", "Right Alt");
            readableTranslation.Add("LeftAlt", "Left Alt");
            readableTranslation.Add("LeftCommand", "LCmd");
            readableTranslation.Add("LeftApple", "Left Apple");
            readableTranslation.Add("LeftWindows", "Left Windows");
            readableTranslation.Add("RightCommand", "Right Command");
            readableTranslation.Add("RightApple", "Right Apple");
            readableTranslation.Add("RightWindows", "Right Windows");
        }
    }
}
