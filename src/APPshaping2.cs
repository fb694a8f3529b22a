/*
 * Plays a wipe effect over the whole screen grid. Two cursors mark cells: one runs down the
 * columns from the left edge, and the other runs up the columns from the right edge. Each marked
 * cell starts at limit and loses 1 per step. A cell shows a glitch character while positive, is
 * blanked at 0, and is left alone at -1, the never-touched value. Once the fade completes, two
 * steps run every 0.016 s. The ascii game view is hidden when the left cursor reaches column 30,
 * and this view kills itself past column 32.
 */
using UnityEngine;

public class APPshaping2 : SHGUIview
{
	private int[] cells;

	private int[] cells2;

	/// <summary>
	/// Number of steps a freshly marked cell keeps showing glitch characters before it decays to
	/// blank.
	/// </summary>
	private int limit = 24;

	private int width;

	private int height;

	private int X1;

	private int Y1;

	private int X2;

	private int Y2;

	private float delay;

	public APPshaping2()
	{
		width = SHGUI.current.resolutionX;
		height = SHGUI.current.resolutionY;
		ClearCells(ref cells);
		allowCursorDraw = true;
		dontDrawViewsBelow = false;
		X1 = 0;
		Y1 = 0;
		X2 = SHGUI.current.resolutionX;
		Y2 = SHGUI.current.resolutionY;
	}

	private void ClearCells(ref int[] C)
	{
		// The array is rebuilt at the current size and filled with -1, which DrawCells skips, so
		// the view below shows through until a cursor passes.
		C = new int[width * height];
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				C[i + j * width] = -1;
			}
		}
	}

	private void SetCell(ref int[] C, int x, int y, int value)
	{
		if (x >= 0 && x < width && y >= 0 && y < height)
		{
			C[x + y * width] = value;
		}
	}

	private int GetCell(int[] C, int x, int y)
	{
		if (x < 0 || x >= width || y < 0 || y >= height)
		{
			// Outside the grid this returns 0, which the decay loop ignores.
			return 0;
		}
		return C[x + y * width];
	}

	public override void Update()
	{
		base.Update();
		if (!(fade < 0.99f))
		{
			// unscaledDeltaTime keeps the wipe running at the same pace when game time is slowed
			// or paused.
			delay -= Time.unscaledDeltaTime;
			if (delay < 0f)
			{
				delay = 0.016f;
				for (int i = 0; i < 2; i++)
				{
					StepShaping();
				}
			}
			if (X1 >= 30)
			{
				AppAsciiGame.Instance.hidden = true;
			}
			if (X1 > 32)
			{
				Kill();
			}
		}
	}

	public void StepShaping()
	{
		SetCell(ref cells, X1, Y1, limit);
		Y1++;
		// Y1 reaches resolutionY before wrapping, so one step per column writes just off the grid,
		// and SetCell drops that write.
		if (Y1 > SHGUI.current.resolutionY)
		{
			X1++;
			Y1 = 0;
		}
		SetCell(ref cells, X2, Y2, limit);
		Y2--;
		if (Y2 < 0)
		{
			X2--;
			Y2 = SHGUI.current.resolutionY;
		}
		for (int i = 0; i < SHGUI.current.resolutionX; i++)
		{
			for (int j = 0; j < SHGUI.current.resolutionY; j++)
			{
				if (GetCell(cells, i, j) > 0)
				{
					SetCell(ref cells, i, j, GetCell(cells, i, j) - 1);
				}
			}
		}
	}

	public override void Redraw(int offx, int offy)
	{
		base.Redraw(offx, offy);
		DrawCells(cells);
	}

	private void DrawCells(int[] C)
	{
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				char value = ' ';
				char pixColor = 'w';
				int cell = GetCell(C, i, j);
				// Cells that are still positive get a new random glitch character on each redraw,
				// so they flicker.
				if (cell > 0)
				{
					value = StringScrambler.GetGlitchChar();
					SHGUI.current.SetPixelFront(value, i, j, pixColor);
					SHGUI.current.SetPixelBack(value, i, j, pixColor);
				}
				else if (cell == 0)
				{
					value = ' ';
					SHGUI.current.SetPixelFront(value, i, j, pixColor);
					SHGUI.current.SetPixelBack(value, i, j, pixColor);
				}
			}
		}
	}

	public override void ReactToInputKeyboard(SHGUIinput key)
	{
	}
}
