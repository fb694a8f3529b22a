/*
 * Fills the whole screen with animated concentric rings of text characters. Each cell's character
 * is picked by its distance from the screen centre, plus a scrolling offset, into a short random
 * pattern string. Redraw both paints and advances the animation, since Update does nothing.
 */
using System;
using System.Text;
using UnityEngine;

public class APPcircles : SHGUIappbase
{
	public APPcircles() : base("circles-app-by-3.14", true)
	{
		this.RegeneratePattern();
		this.direction = true;
	}

	/// <summary>
	/// Builds three groups, each of one or two random characters followed by six spaces, giving a
	/// length of 21 to 24. Random.Range's integer upper bound is exclusive, so with the source
	/// ".,'" only the first two characters can be picked.
	/// </summary>
	private void RegeneratePattern()
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 3; i > 0; i--)
		{
			for (int j = UnityEngine.Random.Range(1, 3); j > 0; j--)
			{
				char value = this.patternSource[UnityEngine.Random.Range(0, this.patternSource.Length - 1)];
				stringBuilder.Append(value);
			}
			stringBuilder.Append("      ");
		}
		this.pattern = stringBuilder.ToString();
	}

	public override void Update()
	{
	}

	public override void Redraw(int offx, int offy)
	{
		_ = UnityEngine.Random.value;
		int centerX = SHGUI.current.resolutionX / 2;
		int centerY = SHGUI.current.resolutionY / 2;
		int halfWidth = SHGUI.current.resolutionX / 2;
		int halfHeight = SHGUI.current.resolutionY / 2;
		for (int i = centerX - halfWidth; i < centerX + halfWidth; i++)
		{
			for (int j = centerY - halfHeight; j < centerY + halfHeight; j++)
			{
				// Row distance is doubled so the rings keep a round shape on tall text cells. A
				// cell 3 columns right and 2 rows down gives the vector (3, 4), so its distance is
				// 5.
				int distance = (int)new Vector2((float)(i - centerX), (float)(j - centerY) * 2f).magnitude;
				char c = this.pattern[this.GetPatternIndex(distance)];
				SHGUI.current.SetPixelFront(c, i, j, 'z');
			}
		}
		// The offset steps once every 0.04 s of unscaled time, at most once per redraw.
		this.timer -= Time.unscaledDeltaTime;
		if (this.timer < 0f)
		{
			this.timer = 0.04f;
			if (this.direction)
			{
				this.offset--;
			}
			else
			{
				this.offset++;
			}
		}
		base.RedrawAppGui(offx, offy);
	}

	private int GetPatternIndex(int i)
	{
		// The remainder keeps the sign of its left operand, so the absolute value folds negative
		// offsets back into range. With a length of 22 the modulus is 21; a distance of 5 with an
		// offset of -10 gives -5, which becomes index 5. The pattern's last character is never
		// reached.
		return Mathf.Abs((i + this.offset) % (this.pattern.Length - 1));
	}

	/// <summary>
	/// Fills the half-open rectangle from x-halfwidth to x+halfwidth-1 and from y-halfheight to
	/// y+halfheight-1.
	/// </summary>
	private void DrawRect(int x, int y, int halfwidth, int halfheight, char c, char color)
	{
		for (int i = x - halfwidth; i < x + halfwidth; i++)
		{
			for (int j = y - halfheight; j < y + halfheight; j++)
			{
				SHGUI.current.SetPixelFront(c, i, j, color);
			}
		}
	}

	private float timer;

	private int offset;

	private string pattern = "░▒▓█████▓▒░                        ";

	private string patternSource = ".,'";

	public bool direction = true;
}
