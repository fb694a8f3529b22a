/*
 * Keeps a column of 30 chat positioners spaced three rows apart, into which callers place chat
 * windows by slot index. The column scrolls smoothly toward a target offset: ScrollToPosition sets
 * the goal, and Update eases toward it each frame and repositions every slot. IsFinished and
 * IsPositionFinished report whether the placed chats are done.
 */
using System.Collections.Generic;
using UnityEngine;

public class APPvoices : SHGUIview
{
	public List<SHGUIchatpositioner> views;

	private float floatyOffy = 1f;

	private float floatyOffyGoal = 1f;

	public bool drawBlackBack = true;

	public APPvoices()
	{
		x = SHGUI.current.GetCenterX("") - 1;
		views = new List<SHGUIchatpositioner>();
		for (int i = 0; i < 30; i++)
		{
			SHGUIchatpositioner positioner = new SHGUIchatpositioner(SHGUIchatposition.CenterOnlyX);
			SHGUIguruchatwindow chatWindow = new SHGUIguruchatwindow(null);
			chatWindow.SetContent("^Fr^Cr");
			chatWindow.SetWidth(64);
			chatWindow.showInstructions = false;
			chatWindow.y = -(int)Mathf.Round(floatyOffy) + i * 3;
			views.Add(positioner);
			AddSubView(positioner);
		}
	}

	public bool IsFinished()
	{
		bool result = true;
		// Empty slots count as finished, so a column with no chats returns true.
		for (int i = 0; i < views.Count; i++)
		{
			if (views[i].chat != null && !views[i].chat.finished)
			{
				result = false;
			}
		}
		return result;
	}

	public bool IsPositionFinished(int position)
	{
		if (views[position] == null)
		{
			return true;
		}
		if (views[position].chat == null)
		{
			return true;
		}
		return views[position].chat.finished;
	}

	public override void Update()
	{
		base.Update();
		// Each frame closes a tenth of the remaining gap; from 1 toward a goal of 20, the offset
		// becomes 2.9.
		floatyOffy += (floatyOffyGoal - floatyOffy) / 10f;
		for (int i = 0; i < views.Count; i++)
		{
			views[i].y = -(int)Mathf.Round(floatyOffy) + i * 3;
		}
	}

	public SHGUIchatpositioner DisplayContentAtPosition(string content, bool interactive, int position, int width = 64)
	{
		// This returns null while fading out, so callers must handle a null result.
		if (fadingOut)
		{
			return null;
		}
		// Position must be 0..29 or the list indexer throws. Any chat already in the slot is
		// killed before the new one is added.
		SHGUIchatpositioner positioner = views[position];
		SHGUIguruchatwindow chatWindow = new SHGUIguruchatwindow(null);
		chatWindow.SetContent(content);
		if (interactive)
		{
			chatWindow.SetInteractive();
		}
		chatWindow.showInstructions = interactive;
		chatWindow.SetWidth(width);
		chatWindow.y = -(int)Mathf.Round(floatyOffy) + position * 3;
		if (positioner.chat != null)
		{
			positioner.chat.Kill();
		}
		positioner.AddChat(chatWindow);
		return positioner;
	}

	public void ScrollToPosition(float position, bool instant = false)
	{
		// Slot p ends up at screen row 10: y = -(3p - 10) + 3p = 10.
		floatyOffyGoal = position * 3f - 10f;
		if (instant)
		{
			floatyOffy = floatyOffyGoal;
		}
	}

	public override void Redraw(int offx, int offy)
	{
		if (!hidden)
		{
			base.Redraw(offx, offy);
		}
	}
}
