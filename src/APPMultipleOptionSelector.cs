/*
 * Shows a list of options as "[ ] item" lines under a description. A red bar marks the highlighted
 * row and an "X" marks the selected row. Callers fill options and description, then call
 * InitializeMultipleSelector, which builds the subviews and places the view at column 27. drawMe
 * repositions the bar and the X after every key. Up and down move the highlight, Enter selects it
 * and calls OptionSelectedCallback for subclasses to override, and Esc or any mouse click pops the
 * view.
 */
using System.Collections.Generic;
using UnityEngine;

public class APPMultipleOptionSelector : SHGUIview {
	public List<string> options;
	public string description;
	SHGUItext descriptionText;
	SHGUItext optionsText;
	SHGUIrect highliter;
	SHGUItext selector;
	int optionCount;

	public int highlighted;
	public int selected;

	public APPMultipleOptionSelector() {
		Init();
		options = new List<string>();
		dontDrawViewsBelow = false;
	}

	public void InitializeMultipleSelector() {
		int w = 32;
		
		x = 27;
		y = 1;
		
		// The count is fixed here, so options added after initialization are not reachable with
		// the arrow keys.
		optionCount = options.Count;
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		foreach (var item in options)
		{
			sb.Append("[ ] ");
			sb.Append(item);
			sb.Append('\n');
		}

		// The highlight rect is red, 32 columns wide and one row tall; drawMe overwrites its rows.
		highliter = new SHGUIrect(0, 1, 32, 1, 'r', '█', 1);
		
		AddSubView(highliter);
	
		// The description wraps at 32 columns and is cut to 4 lines, so the option list starts at
		// row 4 at most.
		descriptionText = new SHGUItext(description, 0, 0, 'w', false).BreakTextForLineLength(w).CutTextForMaxLines(4);
		AddSubView(descriptionText);
		
				
		optionsText = new SHGUItext(sb.ToString(), 0, descriptionText.CountLines(), 'w', false).CutTextForLineLength(w);
		AddSubView(optionsText);



		// Column 1 puts the X between the brackets of "[ ]".
		selector = new SHGUItext("X", 1, 0, 'w', false);
		AddSubView(selector);



		drawMe();
	}

	void drawMe() {
		// The highlight and the X marker are both offset by the
		// description's line count.
		highliter.starty = descriptionText.CountLines() + highlighted;
		highliter.endy = descriptionText.CountLines() + highlighted ;
		
		selector.y = selected + descriptionText.CountLines();
	}
	public virtual void OptionSelectedCallback(int option) {
		Debug.Log("option selection not overriden by selector class!");
	}

	public override void ReactToInputKeyboard(SHGUIinput key)
	{
		if (fadingOut) return;

		if (key == SHGUIinput.esc)
			SHGUI.current.PopView();
		if (key == SHGUIinput.down && highlighted < optionCount - 1)
			highlighted++;
		if (key == SHGUIinput.up && highlighted > 0)
			highlighted--;
		if (key == SHGUIinput.enter) {
			selected = highlighted;
			OptionSelectedCallback(selected);
		}
		drawMe();
	}

	public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
	{
		if (fadingOut) return;

		if (clicked)
			SHGUI.current.PopView();
	}
}
