/*
 * Plays a timed animation that covers the CypherBrain ASCII art with a solid block pattern. The
 * cover is split into phaseCount slices, and each instance reveals slice `phase`, drawing
 * characters left to right with a glitching edge. The constructor queues timeline phases in order:
 * a 0.5 s reveal, a short hold, an extra 2.5 s hold with the art removed (last phase only), and a
 * phase that calls Kill. Every phase redraws through HideServerContent, which maps the slice's
 * progress onto overall progress for DrawTextProgress.
 */
using UnityEngine;

public class APPClearServer : SHGUIanimationtimeline
{
	public static float ClearServerPhaseFadeInSpeed = 1.3f;

	public static float ClearServerPhaseFadeOutSpeed = 0.75f;

	private SHGUItext cypherBrainView;

	private SHGUIview memoryFrame;

	private SHGUIframe memoryFrameItself;

	private SHGUIrect memoryFrameGlow;

	private int cypherBrainViewSideX = 27;

	private int cypherBrainViewSideY = 9;

	private float pauseAfterPhaseLength = 0.2f;

	public APPClearServer(int phase, int phaseCount)
	{
		dontDrawViewsBelow = false;
		cypherBrainView = SHGUI.current.GetCenteredAsciiArt("CypherBrain01", 32, 12);
		cypherBrainView.x = cypherBrainViewSideX;
		cypherBrainView.y = cypherBrainViewSideY;
		memoryFrame = new SHGUIview();
		memoryFrameGlow = new SHGUIrect(-2, -2, 13, 6, 'z', ' ', 0);
		memoryFrameGlow.hidden = true;
		memoryFrame.AddSubView(memoryFrameGlow);
		memoryFrameItself = new SHGUIframe(-1, -1, 12, 5, 'z', null);
		memoryFrame.AddSubView(memoryFrameItself);
		NewPhase().OnStart(delegate
		{
			AddSubView(memoryFrame);
			AddSubView(cypherBrainView);
			memoryFrame.x = cypherBrainView.x;
			memoryFrame.y = cypherBrainView.y;
		}).OnUpdate(delegate
		{
		})
			.OnRedraw(delegate
			{
				HideServerContent(Mathf.Clamp01(GetProgress() * 1f), phase, phaseCount);
			})
			.EndAfter(0.5f);
		NewPhase().OnRedraw(delegate
		{
			HideServerContent(1f, phase, phaseCount);
		}).EndAfter(pauseAfterPhaseLength);
		// Only the last slice gets this hold; the art is removed here, but the cover is still
		// drawn at the art's saved position.
		if (phase >= phaseCount - 1)
		{
			NewPhase().OnStart(delegate
			{
				RemoveView(cypherBrainView);
			}).OnUpdate(delegate
			{
			})
				.OnRedraw(delegate
				{
					HideServerContent(1f, phase, phaseCount);
				})
				.EndAfter(2.5f);
		}
		// EndAfter(float.MaxValue) means this phase never ends by time, so the full slice keeps
		// being redrawn for as long as the timeline redraws.
		NewPhase().OnStart(delegate
		{
			Kill();
		}).OnRedraw(delegate
		{
			HideServerContent(1f, phase, phaseCount);
		}).EndAfter(float.MaxValue);
	}

	private void DrawTextProgress(string content, int X, int Y, char color, float progress, int progressEdgeLength = 6)
	{
		// The count of characters drawn comes from the clamped progress, so a 40-character string
		// at progress 0.5 draws its first 20 characters.
		int revealedCount = (int)(Mathf.Clamp01(progress) * (float)content.Length);
		bool glitchEdge = true;
		if (progress > 1f)
		{
			glitchEdge = false;
		}
		int column = 0;
		int row = 0;
		for (int i = 0; i < revealedCount; i++)
		{
			if (content[i] == '\n')
			{
				column = 0;
				row++;
				continue;
			}
			char c = content[i];
			char cellColor = color;
			// Characters within progressEdgeLength of the reveal frontier are, with a 50% chance
			// per redraw, swapped for a white glitch character. Once progress exceeds 1 the edge
			// stops glitching.
			if (Mathf.Abs((float)i - (float)revealedCount) < (float)progressEdgeLength && glitchEdge && c != ' ' && Random.value < 0.5f)
			{
				c = StringScrambler.GetGlitchChar();
				cellColor = 'w';
			}
			// Spaces are not written, so whatever lies underneath shows through, but they still
			// advance the column.
			if (c != ' ')
			{
				SHGUI.current.SetPixelFront(c, X + column, Y + row, cellColor);
			}
			column++;
		}
	}

	private void HideServerContent(float prog, int subPhase, int subPhasesCount)
	{
		// Example: with subPhase 1 of 4, phaseStart is 0.25 and phaseSpan is 0.25. As prog goes
		// from 0 to 1, overall progress goes from 0.25 to 0.5, so earlier slices stay fully
		// covered.
		float phaseStart = (float)subPhase / (float)subPhasesCount;
		float phaseSpan = 1f / (float)subPhasesCount;
		DrawTextProgress("███████████\r\n███████████\r\n███████████\r\n███████████\r\n████████████", cypherBrainView.x, cypherBrainView.y, '0', phaseStart + phaseSpan * prog, 2);
	}

	public override void Redraw(int offx, int offy)
	{
		base.Redraw(offx, offy);
		RedrawPhaseTimeline();
		_ = fade;
	}
}
