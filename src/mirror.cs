/*
 * Holds a one-cell '/' or '\\' mirror drawn in col; each flip call swaps its orientation with a
 * 25% chance.
 */
using System;
using UnityEngine;

internal class mirror
{
	public int x;

	public int y;

	public char c;

	public char col;

	public bool remove;

	public mirror(int X, int Y, char C, char Col)
	{
		x = X;
		y = Y;
		c = C;
		col = Col;
	}

	public void flip()
	{
		if (UnityEngine.Random.value <= 0.25f)
		{
			if (c == '/')
			{
				c = '\\';
			}
			else if (c == '\\')
			{
				c = '/';
			}
		}
	}

	public void draw()
	{
		SHGUI.current.SetPixelFront(c, x, y, col);
	}
}
