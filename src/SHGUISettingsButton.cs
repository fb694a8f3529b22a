/*
 * Settings menu rows that bind to a public field of Settings by name and type through reflection.
 * The base constructor runs GetField, so fieldInfo is set before any subclass constructor calls
 * Value. Each subclass keeps a local copy of the value and changes it on Increment, Decrement or
 * OnChange. It then writes the copy to Settings.Instance, rebuilds its suffix text through Value,
 * and calls the base method to fire the optional callback. The file also holds a two-line yes/no
 * dialog.
 */
using UnityEngine;
using System.Text;
using System;
using System.Reflection;
using KeyCode = UnityEngine.KeyCode;
using Assets.Scripts;
using Assets.Scripts.Utilities;

/// <summary>
/// Base row that connects commander button input to optional callbacks and holds the reflected
/// field it edits.
/// </summary>
public class SHGUISettingsButton : SHGUIcommanderbutton
{

    /// <summary>
    /// Name of the Settings field to bind, matched exactly by GetField.
    /// </summary>
    public string dateName;
    public string displayName;
    public string offset;

    public FieldInfo fieldInfo;

    public System.Action onActivate;
    public System.Action onDeactivate;
    public System.Action onIncrement;
    public System.Action onDecrement;
    public System.Action onChange;

    System.Type buttonType;
    public System.Type settingsType;

    /// <summary>
    /// A null displayName falls back to fieldName. A null settings type falls back to Settings.
    /// </summary>
    public SHGUISettingsButton(string fieldName, Type bType,  string displayName = null, System.Action activate = null, System.Action deactivate = null, System.Action increment = null, System.Action decrement = null, System.Action change = null, Type settings=null):base(displayName)
    {
        if (displayName == null)
            displayName = fieldName;
        this.displayName = displayName;
        dateName = fieldName;
        onActivate = activate;
        onDeactivate = deactivate;
        onIncrement = increment;
        onDecrement = decrement;
        onChange = change;
        buttonType = bType;
        if (settings == null)
            settingsType = typeof(Settings);
        else
            settingsType = settings;
        GetField();
    }

    /// <summary>
    /// Scans the public fields of Settings for one whose name equals dateName and whose type equals
    /// buttonType. If several match, the last one wins, and fieldInfo stays null if none do.
    /// </summary>
    public void GetField()
    {
        FieldInfo[] fields = typeof(Settings).GetFields();

        for (int i = 0; i < fields.Length; i++)
            if (fields[i].FieldType == buttonType && fields[i].Name == dateName)
            {
                fieldInfo = fields[i];
            }

    }


	/// <summary>
	/// Subclasses override this to refresh suffixView. The base only returns a fixed string.
	/// </summary>
	public virtual string Value()
	{
		return "1.0";
	}

    public override void Activate()
    {
        if (onActivate != null)
            onActivate.Invoke();
    }

    public override void Deactiavate()
    {
        if (onDeactivate != null)
            onDeactivate.Invoke();
    }

    public override void Increment()
    {
        if (onIncrement != null)
            onIncrement.Invoke();
    }

    public override void Decrement()
    {
        if (onDecrement != null)
            onDecrement.Invoke();
    }

    public override void OnChange()
    {
        if (onChange != null)
            onChange.Invoke();
    }
}

/// <summary>
/// Numeric row that steps a float within [min, max] and shows it with one decimal and arrows on the
/// sides that still allow movement.
/// </summary>
public class SHGUIFloatButton : SHGUISettingsButton
{
    float dataObject;
    float stepValue = 1;
    float minValuie = 0;
    float maxValue = 5;

    public SHGUIFloatButton(string fieldName, float savedValue, float step, float min, float max, string displayName = null, System.Action activate = null, System.Action deactivate = null, System.Action increment = null, System.Action decrement = null) : base(fieldName, typeof(float), displayName, activate, deactivate, increment, decrement, null, null)
    {
        dataObject = savedValue;
        stepValue = step;
        minValuie = min;
        maxValue = max;
        Value();
    }

    /// <summary>
    /// Clamping keeps the value in range. With step 0.5, max 5 and value 4.75, the sum 5.25 clamps
    /// to exactly 5, and Value then drops the right arrow.
    /// </summary>
    public override void Increment()
    {
        dataObject += stepValue;
        dataObject = Mathf.Clamp(dataObject, minValuie, maxValue);
        fieldInfo.SetValue(Settings.Instance, dataObject);
        Value();
        base.Increment();
    }

    public override void Decrement()
    {
        dataObject -= stepValue;
        dataObject = Mathf.Clamp(dataObject, minValuie, maxValue);
        fieldInfo.SetValue(Settings.Instance, dataObject);
        Value();
        base.Decrement();
    }

    /// <summary>
    /// Arrow choice relies on exact equality with the clamped bounds. The max check comes first, so
    /// when min equals max only the left arrow shows.
    /// </summary>
    public override string Value()
    {
        string b = "";
        if (dataObject == maxValue)
            b = "< " + dataObject.ToString("0.0") + "   ";
        else
        if (dataObject == minValuie)
            b = "  " + dataObject.ToString("0.0") + "  >";
        else
            b = "< " + dataObject.ToString("0.0") + "  >";
        suffixView.text = b;
        // Resetting fade and setting fadingIn replays the suffix fade-in on every update.
        suffixView.fade = 0;
        suffixView.fadingIn = true;
        return b;
    }
}

/// <summary>
/// On/off row whose three input paths all flip the stored bool and write it back.
/// </summary>
public class SHGUIBoolButton : SHGUISettingsButton
{
    bool dataObject;

    public SHGUIBoolButton(string fieldName, bool savedValue, string displayName = null, System.Action activate = null, System.Action deactivate = null, System.Action increment = null, System.Action decrement = null, System.Action change = null) : base(fieldName, typeof(bool), displayName, activate, deactivate, increment, decrement, change, null)
    {
        dataObject = savedValue;
        Value();
    }

    /// <summary>
    /// Sets the value directly without firing any callback, unlike Increment, Decrement and
    /// OnChange.
    /// </summary>
    public override void SetValue(bool on)
    {
        dataObject = on;
        fieldInfo.SetValue(Settings.Instance, dataObject);
        Value();
    }

    public override void Increment()
    {
        dataObject = !dataObject;
        fieldInfo.SetValue(Settings.Instance, dataObject);
        Value();
        base.Increment();
    }

    public override void Decrement()
    {
        dataObject = !dataObject;
        fieldInfo.SetValue(Settings.Instance, dataObject);
        Value();
        base.Decrement();
    }

    public override void OnChange()
    {
        dataObject = !dataObject;
        fieldInfo.SetValue(Settings.Instance, dataObject);
        Value();
        base.OnChange();
    }

    /// <summary>
    /// Shows the localized active label when on and a dashed bar when off, and returns the same
    /// text it shows.
    /// </summary>
    public override string Value()
    {
        suffixView.text = dataObject ? "SHGUISettingsButton.01.ACTIVE".T() : ">------<";
        suffixView.fade = 0;
        suffixView.fadingIn = true;
        if (dataObject == false)
            return ">------<";
        else
            return "SHGUISettingsButton.01.ACTIVE".T();
    }
}

/// <summary>
/// Cycles through the values of an enum type, skipping any names listed in dontShow. Values are
/// matched by their ToString names.
/// </summary>
public class SHGUIEnumButton<T> : SHGUISettingsButton where T : struct, IComparable, IConvertible, IFormattable // enum
{
    T enumeration;
    T first, last;
    string[] hiddenValue = { "" };
    public SHGUIEnumButton(string fieldName, T savedValue, string displayName = null, System.Action activate = null, System.Action deactivate = null, System.Action increment = null, System.Action decrement = null, string[] dontShow = null) : base(fieldName, typeof(T), displayName, activate, deactivate, increment, decrement, null, null)
    {
        enumeration = savedValue;
        hiddenValue = dontShow;
        GetEnum();
        Value();
    }

    /// <summary>
    /// A null hidden list shows every value.
    /// </summary>
    bool Display(string name)
    {
        if (hiddenValue == null)
            return true;
        for (int i = 0; i < hiddenValue.Length; i++)
        {
            if (hiddenValue[i] == name)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Records the first and last displayable values in declaration order so Value knows which
    /// arrows to drop. The local bool only marks whether first has been found yet.
    /// </summary>
    void GetEnum()
    {
        bool first = false;
        foreach (T i in Enum.GetValues(typeof(T)))
        {
            if (first == false)
                if (Display(i.ToString()))
                {
                    this.first = i;
                    first = true;
                }

            if (Display(i.ToString()))
                last = i;

        }
    }

    /// <summary>
    /// Walks the values until it reaches the current one, then takes the next value that is
    /// displayable. If none follows, the value stays unchanged but is still written back and the
    /// callback still fires.
    /// </summary>
    public override void Increment()
    {
        bool getNextVal = false;
        foreach (T i in Enum.GetValues(typeof(T)))
        {
            if (getNextVal == true)
                if (Display(i.ToString()))
                {
                    this.enumeration = i;
                    break;
                }
            if (i.ToString() == enumeration.ToString())
                getNextVal = true;
        }

        fieldInfo.SetValue(Settings.Instance, enumeration);
        Value();
        base.Increment();
    }

    /// <summary>
    /// Keeps the last displayable value seen before the current one. At the first value the loop
    /// breaks at once, so the value stays put.
    /// </summary>
    public override void Decrement()
    {
        var space = enumeration;
        foreach (T i in Enum.GetValues(typeof(T)))
        {
            if (i.ToString() == enumeration.ToString())
                break;
            if (Display(i.ToString()))
                space = i;
        }

        enumeration = space;
        fieldInfo.SetValue(Settings.Instance, enumeration);
        Value();
        base.Decrement();
    }

    /// <summary>
    /// Reloads the value from Settings.Instance first, so this needs fieldInfo. It then builds an
    /// 8-character suffix: "&lt;" at index 0 unless at last, "&gt;" at index 7 unless at first, and
    /// spaces between.
    /// </summary>
    public override string Value()
    {
        enumeration = (T)fieldInfo.GetValue(Settings.Instance);
        StringBuilder sb = new StringBuilder("        ");
        if (last.ToString() == enumeration.ToString())
        {
            sb.Remove(0, 1);
            sb.Insert(0, "<");
        }
        else
        if (first.ToString() == enumeration.ToString())
        {
            sb.Remove(6, 1);
            sb.Insert(7, ">");
        }
        else
        {
            sb.Remove(0, 1);
            sb.Remove(6, 1);
            sb.Insert(0, "<");
            sb.Insert(7, ">");
        }
        int i2 = 0;
        // An even-length name shifts the insert one column right so it sits centered between the
        // arrows.
        if (enumeration.ToString().Length % 2 == 0)
        {
            i2 = 1;
        }
        // The name is inserted and an equal run of padding spaces after it is removed, keeping the
        // width at 8. For "Low" in "<      >" the insert lands at 3-1=2, giving 11 characters. The
        // removal at (11-2)/2-1+3=6 takes 3 spaces and yields "< Low  >".
        sb.Insert((sb.Length - 2) / 2 - enumeration.ToString().Length / 2 + i2, enumeration.ToString());
        sb.Remove((sb.Length - 2) / 2 - enumeration.ToString().Length / 2 + enumeration.ToString().Length - i2, enumeration.ToString().Length);
        suffixView.text = sb.ToString();
        suffixView.fade = 0;
        suffixView.fadingIn = true;
        return ">------<";
    }
}

/// <summary>
/// Steps through Screen.resolutions by index, comparing entries only by width and height.
/// </summary>
public class SHGUIResolutionButton : SHGUISettingsButton
{
    Resolution dataObject;
    int index;
    int supportedResolutionCount;

    public SHGUIResolutionButton(string fieldName, Resolution savedValue, string displayName = null, System.Action activate = null, System.Action deactivate = null, System.Action increment = null, System.Action decrement = null, System.Action change = null) : base(fieldName, typeof(Resolution), displayName, activate, deactivate, increment, decrement, change, null)
    {
        dataObject = savedValue;
        supportedResolutionCount = Screen.resolutions.Length;
        GetCurrentIndex();
        Value();
    }

    /// <summary>
    /// The index stays 0 when no supported resolution matches the saved width and height.
    /// </summary>
    void GetCurrentIndex()
    {
        for (int i = 0; i < supportedResolutionCount; i++)
        {
            if (((dataObject.height == Screen.resolutions[i].height) && (dataObject.width == Screen.resolutions[i].width)))
            {
                index = i;
                break;
            }
        }
    }

    public override void Increment()
    {
        // At either end of the list, the stepping methods return early, so no write and no
        // callback happen.
        if (supportedResolutionCount - 1 == index)
            return;
        dataObject = Screen.resolutions[++index];
        fieldInfo.SetValue(Settings.Instance, dataObject);
        Value();
        base.Increment();
    }

    public override void Decrement()
    {
        if (index == 0)
            return;
        dataObject = Screen.resolutions[--index];
        fieldInfo.SetValue(Settings.Instance, dataObject);
        Value();
        base.Decrement();
    }

    /// <summary>
    /// Shows "widthxheight" in the suffix and returns an empty string.
    /// </summary>
    public override string Value()
    {
        StringBuilder sb = new StringBuilder(dataObject.width + "x" + dataObject.height);

        suffixView.text = sb.ToString();
        suffixView.fade = 0;
        suffixView.fadingIn = true;
        return "";
    }
}

/// <summary>
/// Key binding row. Activating it opens a key prompt, asks the global controls settings to remap,
/// and shows the translated key name. SetReference must be called before OnChange, since
/// ControlSettings is used unchecked.
/// </summary>
public class SHGUIKeyInputButton : SHGUISettingsButton
{
    string dataObject;
    char returnKey;
    bool inChoice;
    string buttonKey;
    string originalName;
    SHGUIInputProvider choice;
    APPControlsSettings ControlSettings;
    /// <summary>
    /// Set after a successful remap so the next GetNewValue skips reloading once.
    /// </summary>
    bool BeingChanged;
    public SHGUIKeyInputButton(string fieldName, string savedValue, string displayName = null, System.Action activate = null, System.Action deactivate = null, System.Action increment = null, System.Action decrement = null, System.Action change=null, Type settings=null, string buttonKey = null, string originalName=null) : base(fieldName, typeof(bool), displayName, activate, deactivate, increment, decrement, change, settings)
    {
        interactable = true;
        dataObject = savedValue;
        this.buttonKey = buttonKey;
        this.originalName = originalName;
        Value();
    }

    public string GetName()
    {
        return dataObject;
    }

    public void SetReference(APPControlsSettings controlSettings)
    {
        ControlSettings = controlSettings;
    }



    /// <summary>
    /// Key rows ignore left and right stepping. Only OnChange starts a rebind.
    /// </summary>
    public override void Increment()
    {
    }

    public override void Decrement()
    {
    }

    /// <summary>
    /// Input is locked for the whole prompt and released by either callback in ProvideKey.
    /// </summary>
    public override void OnChange()
    {
        if (IsLocked)
            return;
        ControlSettings.LockInput(true);
        ProvideKey(buttonKey);
    }

    public void ProvideKey(string buttonHandle)
    {
        allowCursorDraw = false;
        inChoice = true;

        // The prompt is seeded with the current key name. While it is open, inChoice blocks
        // keyboard and mouse forwarding and allowCursorDraw hides the cursor.
        choice = new SHGUIInputProvider("Provide key for " + buttonHandle + ":", dataObject, 32, 10);
        choice.SetOnKeyPressed((string c) =>
        {
            allowCursorDraw = true;
            inChoice = false;
            // The display changes only when ChangeMapping accepts the key. The unlock runs either
            // way.
            if (SHGame.Instance.ControlsSettings.ChangeMapping(c, originalName, dateName))
            {
                dataObject = ControlSettings.Translate(c);
                Value();
                BeingChanged = true;
                ControlSettings.RefreshButton(dataObject);
            }

            // Unlocking waits 0.3 seconds, so the key or exit press that closed the prompt is not
            // also handled by the menu.
            DelayedInvokeMarshal.Instance.Enqueue(() =>
            {
                ControlSettings.LockInput(false);
            }, 0.3f);
        });
        choice.SetOnExit(() =>
        {
            allowCursorDraw = true;
            inChoice = false;
            DelayedInvokeMarshal.Instance.Enqueue(() =>
            {
                ControlSettings.LockInput(false);
            }, 0.3f);
        });
        SHGUI.current.AddViewOnTop(choice);
    }

    /// <summary>
    /// Reloads the shown key from the global controls settings, except right after this row
    /// remapped itself.
    /// </summary>
    public void GetNewValue()
    {
        if (BeingChanged)
        {
            BeingChanged = false;
            return;
        }
        dataObject = ControlSettings.Translate(SHGame.Instance.ControlsSettings.GetKey(dateName));
        Value();
    }

    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        if (inChoice == false)
            base.ReactToInputKeyboard(key);
    }

    public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
    {
        // A click counts on the row's line within 21 columns of its x, and only on left mouse
        // button release.
        if ((this.y == y) && (x >= this.x) && x < (this.x + 21))
            if (hidden == false)
                if (inChoice == false)
                    if ( Input.GetMouseButtonUp(0) )
                        OnChange();
                
        base.ReactToInputMouse(x, y, clicked, scroll);
    }

    /// <summary>
    /// Centers the key name in a width of about 8. rest is 8 minus the name length, and the name
    /// replaces the space at index rest/2. For "E", rest is 7, giving three spaces, E, three
    /// spaces. A name of 8 or more characters leaves the loop empty and the suffix blank.
    /// </summary>
    public override string Value()
    {

        System.Text.StringBuilder b = new System.Text.StringBuilder();
        int rest = 8 - dataObject.Length;
        for (int i = 0; i < rest; i++)
        {
            if (i < (rest / 2))
                b.Append(" ");
            else
            if (i == (rest / 2))
                b.Append(dataObject);
            else
                b.Append(" ");
         }

        suffixView.text = b.ToString();
        suffixView.fade = 0;
        suffixView.fadingIn = true;
        return ">------<";
    }
}

/// <summary>
/// Two-line yes/no dialog. Up and down move a highlight clamped to 0 (yes) or 1 (no), and enter
/// kills the view before running the matching custom action, if set.
/// </summary>
public class SHGUIsimplechoice : SHGUIview
{
    SHGUItext yesView;
    SHGUItext noView;

    int highlightPosition = 0;

    System.Action CustomOnYes;
    System.Action CustomOnNo;


    public SHGUIsimplechoice(int x, int y)
    {
        string s = "SHGUIview.01.YES".T();
        // Each label's x is minus half its length, centering it on the view's origin.
        yesView = new SHGUItext(s, 0 - s.Length / 2, 0, 'w', false);
        s = "SHGUIview.02.NO".T();
        noView = new SHGUItext(s, 0 - s.Length / 2, 1, 'w', false);

        AddSubView(yesView);
        AddSubView(noView);

    }

    public override void Update()
    {
        base.Update();
    }

    public override void Redraw(int offx, int offy)
    {
        base.Redraw(offx, offy);
        // The red highlight bar is drawn only once the view has almost fully faded in.
        if (fade < 0.99f)
            return;

        // The bar spans 80 columns, from offx-40 to offx+39, behind the highlighted row.
        int lengthOfBar = 40;
        for(int i = -lengthOfBar; i<lengthOfBar; i++)
        {
            SHGUI.current.SetPixelBack('█', offx + i, offy + y + yesView.y + highlightPosition, 'r');
        }
    }
	
	public override void ReactToInputKeyboard(SHGUIinput key)
	{
		if(key == SHGUIinput.enter)
		{
			if(highlightPosition == 0)
			{
				if(CustomOnYes == null)
					Kill();
				else
				{
					Kill();
					CustomOnYes.Invoke();
				}
			} else if(highlightPosition == 1)
			{
				if(CustomOnNo == null)
					Kill();
				else
				{
					Kill();
					CustomOnNo.Invoke();
				}
			}
		}
		if(key == SHGUIinput.down)
			highlightPosition++;
		if(key == SHGUIinput.up)
			highlightPosition--;
		if(highlightPosition > 1)
			highlightPosition = 1;
		if(highlightPosition<0)
			highlightPosition = 0;
		base.ReactToInputKeyboard(key);
	}
	
	public SHGUIsimplechoice SetOnYes(System.Action action)
	{
		CustomOnYes = action;
		return this;
	}
	
	public SHGUIsimplechoice SetOnNo(System.Action action)
	{
		CustomOnNo = action;
		return this;
	}
}
