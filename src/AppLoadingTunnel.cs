/*
 * Draws a loading tunnel as concentric rectangles around the screen centre. Each ring's character
 * comes from a random pattern that scrolls one position every 0.08 s, in a direction chosen at
 * random. When timeout runs out, it draws one solid block instead. Update and both input handlers
 * do nothing, so Redraw alone drives the animation.
 */
using System.Text;
using UnityEngine;

public class AppLoadingTunnel : SHGUIappbase
{
	private float timer;

	private int offset;

	private float angle;

	private string pattern = "░▒▓█████▓▒░                        ";

	private string patternSource = "█░▒▓    ";

	public float timeout = float.MaxValue;

	public bool direction = true;

	public AppLoadingTunnel()
		: base("", hideMinimal: true)
	{
		RegeneratePattern();
		direction = Random.value > 0.5f;
		APPINSTRUCTION.hidden = true;
	}

	private void RegeneratePattern()
	{
		StringBuilder stringBuilder = new StringBuilder();
		// The pattern is built from three groups of 3 to 9 characters (the int Random.Range
		// excludes its maximum), each followed by three spaces. Fifteen 'x' and one 'e' close the
		// pattern.
		int groupsLeft = 3;
		while (groupsLeft > 0)
		{
			int groupLength = Random.Range(3, 10);
			for (int i = 0; i < groupLength; i++)
			{
				char c = patternSource[Random.Range(0, patternSource.Length - 1)];
				stringBuilder.Append(c);
			}
			groupsLeft--;
			stringBuilder.Append("   ");
		}
		stringBuilder.Append("xxxxxxxxxxxxxxxe");
		pattern = stringBuilder.ToString();
		// The timeout is 1.1 times one full scroll at 0.08 s per step; a 40-character pattern
		// gives 0.08 × 40 × 1.1 = 3.52 s.
		timeout = 0.08f * (float)pattern.Length * 1.1f;
	}

	public override void Update()
	{
	}

	public override void Redraw(int offx, int offy)
	{
		_ = Random.value;
		angle += 45f * Time.unscaledDeltaTime;
		int centerX = SHGUI.current.resolutionX / 2;
		int centerY = SHGUI.current.resolutionY / 2;
		timeout -= Time.unscaledDeltaTime;
		if (timeout <= 0f)
		{
			DrawRect(centerX, centerY, 30, 11, '█', 't', clearBG: true);
			RedrawAppGui(offx, offy);
			return;
		}
		// Rings are drawn from largest to smallest, so each smaller ring overwrites the centre of
		// the larger one. Ring r extends 4r columns and 2r rows from the centre.
		for (int ring = pattern.Length - 1; ring >= 0; ring--)
		{
			if (pattern[GetPatternIndex(ring)] != 'x')
			{
				DrawRect(centerX, centerY, ring * 4, ring * 2, pattern[GetPatternIndex(ring)], 'z');
			}
			else
			{
				// 'x' entries become solid blocks in colour 't' in both layers.
				DrawRect(centerX, centerY, ring * 4, ring * 2, pattern[GetPatternIndex(ring)], 't', clearBG: true);
			}
		}
		timer -= Time.unscaledDeltaTime;
		if (timer < 0f)
		{
			timer = 0.08f;
			if (!direction)
			{
				offset++;
			}
			else
			{
				offset--;
			}
		}
		RedrawAppGui(offx, offy);
	}

	private int GetPatternIndex(int i)
	{
		// Example: with a 40-character pattern and offset -45, ring 2 gives (2 - 45) % 39 = -4,
		// and Abs makes it 4. Indices stay between 0 and length - 2, so the final 'e' is never
		// chosen.
		return Mathf.Abs((i + offset) % (pattern.Length - 1));
	}

	private void DrawRect(int x, int y, int halfwidth, int halfheight, char c, char color, bool clearBG = false, int angle = 0)
	{
		for (int i = x - halfwidth; i < x + halfwidth; i++)
		{
			for (int j = y - halfheight; j < y + halfheight; j++)
			{
				// Each cell gets c in front and a blank behind; with clearBG, both layers are then
				// overwritten with full blocks.
				SHGUI.current.SetPixelFront(c, i, j, color);
				SHGUI.current.SetPixelBack(' ', i, j, color);
				if (clearBG)
				{
					SHGUI.current.SetPixelFront('█', i, j, color);
					SHGUI.current.SetPixelBack('█', i, j, color);
				}
			}
		}
	}

	public override void ReactToInputKeyboard(SHGUIinput key)
	{
		_ = fadingOut;
	}

	public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
	{
		_ = fadingOut;
	}
}
