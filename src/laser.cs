/*
 * Models a one-cell beam that moves by (dirx, diry) on each update, turns on a mirror in its own
 * cell and draws as an arrow.
 */
using UnityEngine;

internal class laser
{
	public int x;

	public int y;

	public int dirx;

	public int diry;

	public char col;

	public bool remove;

	public laser(int X, int Y, int DirX, int DirY, char Col)
	{
		x = X;
		y = Y;
		dirx = DirX;
		diry = DirY;
		col = Col;
		remove = false;
	}

	public void update()
	{
		x += dirx;
		y += diry;
		// The beam is flagged for removal on reaching the outermost row or column, where x < 1, y
		// < 1, x >= resolutionX - 1 or y >= resolutionY - 1.
		if (x < 1)
		{
			remove = true;
		}
		if (y < 1)
		{
			remove = true;
		}
		if (x >= SHGUI.current.resolutionX - 1)
		{
			remove = true;
		}
		if (y >= SHGUI.current.resolutionY - 1)
		{
			remove = true;
		}
	}

	public void collide(mirror m)
	{
		if (m.x != x || m.y != y)
		{
			return;
		}
		// With y growing downward, '/' turns right (1,0) into up (0,-1) and '\\' turns it into
		// down (0,1). Either hit whitens the mirror and may flip it.
		if (m.c == '/')
		{
			if (dirx != 0)
			{
				diry = -dirx;
				dirx = 0;
			}
			else if (diry != 0)
			{
				dirx = -diry;
				diry = 0;
			}
			m.col = 'w';
			m.flip();
			SHGUI.current.PlaySound(SHGUIsound.ping);
		}
		else if (m.c == '\\')
		{
			if (dirx != 0)
			{
				diry = dirx;
				dirx = 0;
			}
			else if (diry != 0)
			{
				dirx = diry;
				diry = 0;
			}
			m.col = 'w';
			m.flip();
			SHGUI.current.PlaySound(SHGUIsound.pong);
		}
	}

	public void draw()
	{
		if (dirx == 1 && diry == 0)
		{
			SHGUI.current.SetPixelFront('\u2192', x, y, col);
		}
		else if (dirx == -1 && diry == 0)
		{
			SHGUI.current.SetPixelFront('\u2190', x, y, col);
		}
		else if (dirx == 0 && diry == 1)
		{
			SHGUI.current.SetPixelFront('\u2193', x, y, col);
		}
		else if (dirx == 0 && diry == -1)
		{
			SHGUI.current.SetPixelFront('\u2191', x, y, col);
		}
	}
}
