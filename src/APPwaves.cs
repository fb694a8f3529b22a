/*
 * Renders a full-screen field of shaded block characters driven by moving lines. On each accepted
 * tick, Update may spawn one axis-aligned wave. Every live wave adds its rotation speed to the
 * speeds cells under its row or column. Each screen cell then adds its speed and decays by 0.98,
 * and Redraw maps the values onto the animation string. Both grids are column-major, indexed y + x
 * * height, and sized once from the SHGUI resolution.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class APPwaves : SHGUIappbase
{
	/// <summary>
	/// A line that moves one cell along a single axis every walkSpeed + 1 updates and is marked
	/// dead once it leaves the grid.
	/// </summary>
	private class wave
	{
		private int x;
		private int y;
		private int dirx;
		private int diry;
		private float currentWaiter;
		private int delay;
		private float rotationSpeed;
		private APPwaves wavesapp;
		public bool dead;
		private int walkSpeed;
		private bool isHorizontal = true;

		public wave(APPwaves wavesapp, int dirx, int diry, int delay, float rotationSpeed)
		{
			this.wavesapp = wavesapp;
			this.dirx = dirx;
			this.diry = diry;
			// A negative direction starts at the far edge: with dirx == -1, x starts at
			// resolutionX, and the first step brings it to width - 1.
			if (dirx == -1)
			{
				x = SHGUI.current.resolutionX;
				isHorizontal = false;
			}
			else if (dirx == 1)
			{
				x = 0;
				isHorizontal = false;
			}
			if (diry == -1)
			{
				y = SHGUI.current.resolutionY;
			}
			else if (diry == 1)
			{
				y = 0;
			}
			// The delay argument becomes walkSpeed; the delay field starts at 0, so the first
			// Update steps at once.
			walkSpeed = delay;
			this.rotationSpeed = rotationSpeed;
		}

		public void Update()
		{
			delay--;
			if (delay < 0)
			{
				x += dirx;
				y += diry;
				delay = walkSpeed;
				if (x < 0 || x > wavesapp.width - 1 || y < 0 || y > wavesapp.height - 1)
				{
					dead = true;
				}
			}
			// With dirx == 0 the wave travels along y and feeds its whole row; otherwise it feeds
			// its whole column x.
			if (isHorizontal)
			{
				for (int i = 0; i < wavesapp.width; i++)
				{
					wavesapp.Increment(rotationSpeed, i, y);
				}
				return;
			}
			for (int j = 0; j < wavesapp.height; j++)
			{
				wavesapp.Increment(rotationSpeed, x, j);
			}
		}
	}

	private List<wave> waves;
	private float[] screen;
	private float[] speeds;
	public int width;
	public int height;

	private float spinTimer;

	private string animation = "▀▄ █ ▌ ░ ▒ ▓ ■▪";

	public APPwaves()
		: base("wavetron-app-by-solrenex", true)
	{
		waves = new List<wave>();
		string options = " ▀▄ ■▪ ";
		animation = string.Empty;
		int charCount = 3 + UnityEngine.Random.Range(0, 20);
		for (int i = 0; i < charCount; i++)
		{
			animation += options[UnityEngine.Random.Range(0, options.Length)];
		}
		animation = "   ░░░▒▒▒▓▓▓███▓▓▓▒▒▒░░░  ";
		InitScreen();
	}

	private void InitScreen()
	{
		width = SHGUI.current.resolutionX;
		height = SHGUI.current.resolutionY;
		screen = new float[width * height];
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				screen[j + i * height] = 0f;
			}
		}
		speeds = new float[width * height];
		for (int k = 0; k < width; k++)
		{
			for (int l = 0; l < height; l++)
			{
				speeds[l + k * height] = 0f;
			}
		}
	}

	/// <summary>
	/// Out-of-grid cells are ignored. Speeds only grow, so a cell crossed by many waves heats ever
	/// faster.
	/// </summary>
	public void Increment(float speed, int x, int y)
	{
		if (x > width - 1) return;
		if (y > height - 1) return;
		if (x < 0) return;
		if (y < 0) return;
		speeds[y + x * height] += speed;
	}

	public override void Update()
	{
		base.Update();
		if (!FixedUpdater(0.05f)) return;

		// At most one wave is spawned per tick while fewer than 10 live. Zeroing one direction
		// keeps each wave on a single axis, with a walk delay of 0 to 2 and a speed of 0.01 to
		// 0.2.
		if (waves.Count < 10)
		{
			int dirx = UnityEngine.Random.value > 0.5f ? 1 : -1;
			int diry = UnityEngine.Random.value > 0.5f ? 1 : -1;
			if (UnityEngine.Random.value > 0.5f)
			{
				dirx = 0;
			}
			else
			{
				diry = 0;
			}
			waves.Add(new wave(this, dirx, diry, UnityEngine.Random.Range(0, 3), UnityEngine.Random.Range(0.01f, 0.2f)));
		}
		spinTimer += Time.unscaledDeltaTime;
		if (spinTimer > 0.02f)
		{
			spinTimer = 0f;
		}

		for (int i = 0; i < waves.Count; i++)
		{
			waves[i].Update();
			if (waves[i].dead)
			{
				waves.RemoveAt(i);
				// Step back so the element shifted into slot i is not skipped.
				i--;
			}
		}
		for (int j = 0; j < width - 1; j++)
		{
			for (int k = 0; k < height - 1; k++)
			{
				// Adding and then scaling by 0.98 settles a cell with constant speed s near 49s,
				// since x = 0.98(x + s) gives x = 49s.
				screen[k + j * height] += speeds[k + j * height];
				screen[k + j * height] *= 0.98f;
			}
		}
	}

	public override void Redraw(int offx, int offy)
	{
		base.Redraw(offx, offy);
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				float myAnimationSymbol = screen[j + i * height];
				// The value is reduced modulo the string length minus one and truncated; with the
				// 26-character string, 30.5 gives 5.5, which is index 5, a light shade.
				SHGUI.current.SetPixelFront(animation[(int)((float)myAnimationSymbol % (animation.Length - 1))], i, j, 'z');
			}
		}
		APPFRAME.Redraw(offx, offy);
		APPLABEL.Redraw(offx, offy);
		APPINSTRUCTION.Redraw(offx, offy);
	}
}
