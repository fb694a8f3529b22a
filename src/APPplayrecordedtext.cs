/*
 * Plays a recorded tunnel: each frame is a row of colour characters drawn as '▓' over the whole
 * screen. Redraw advances CurrentProgress by elapsed time over Duration, optionally reshapes it
 * with PositionCurve, maps it to a frame index, and lets CheckEndingAndLooping stop, loop and
 * paint. The frame set is static, so every instance plays whatever was loaded last.
 */
using SHLibrary;
using UnityEngine;

public class APPplayrecordedtext : SHGUIview {
	public int currentFrame = 0;
	int updateFrameCounter = 0;
	public bool finished = false;
	public bool loop = false;
	public float FinalProgress = 1;
	public float Duration = 3;
	public float CurrentProgress = 0;
	public float InitialProgress = 0;
	int direction = 1;
	public bool StayOnLastFrame = false;
	public bool IgnoreWhite;
	public AnimationCurve PositionCurve;
	public float whitenessFade = 0;


	public float darknessFade = 1;
	float currentDarknessFade = 1;
	private static ScriptableTunnel recordedTexts;
	public APPplayrecordedtext(string savedText) {
		Setup(savedText);
		allowCursorDraw = false;
	}

	public APPplayrecordedtext(ScriptableTunnel  recordedFrames) {
		recordedTexts = recordedFrames;
		allowCursorDraw = false;
	}

	public ScriptableTunnel GetRecordedFrames() {
		return recordedTexts;
	}

	public APPplayrecordedtext SetDirection(bool directionIn) {
		if (directionIn) {
			direction = 1;
			InitialProgress = 0;
			FinalProgress = 1;
		}
		else {
			direction = -1;
			InitialProgress = 1;
			FinalProgress = 0;
		}
		// Reverse playback starts on the last frame, so frames must be loaded before this call.
		if (!directionIn) currentFrame = recordedTexts.Count - 1;

		return this;
	}

	public APPplayrecordedtext() {
		Setup("savedTunnel");
	}

	void Setup(string savedText) {
		overrideFadeOutSpeed = 0.1f;
		recordedTexts = TunnelsManager.GetTexts(savedText);
	}

	public override void Redraw(int offx, int offy)
	{
		// Eases toward darknessFade by a factor of four times the frame time each frame.
		currentDarknessFade += (darknessFade - currentDarknessFade) * Time.unscaledDeltaTime*4;
		
		if (!fadingOut && !@remove) {
			CurrentProgress += Time.unscaledDeltaTime / Duration;
			// While the override is on, the value set on TunnelsManager replaces the timed
			// progress and the curve is skipped.
			if (TunnelsManager.Instance.OverrideProgress) CurrentProgress = TunnelsManager.Instance.OverrideProgressVelue;

			float evaluateProgress = CurrentProgress;

			if (PositionCurve != null && !TunnelsManager.Instance.OverrideProgress)
			{
				evaluateProgress = PositionCurve.Evaluate(CurrentProgress);
			}

			CheckEndingAndLooping();
			
			if (direction > 0) {
				// Forward playback with Count = 100, Initial 0, Final 1 and progress 0.5 gives
				// frame 50.
				currentFrame = (int)(recordedTexts.Count * InitialProgress + recordedTexts.Count * (FinalProgress - InitialProgress) * evaluateProgress);
			}
			else {
				// Reverse playback with Count = 100, Initial 1, Final 0 and progress 0.5 gives 99
				// − 50 = 49.
				currentFrame = (int)((recordedTexts.Count-1) * InitialProgress - recordedTexts.Count * Mathf.Abs(FinalProgress - InitialProgress) * evaluateProgress);
			}
			currentFrame = Mathf.Clamp(currentFrame, 0, recordedTexts.Count - 1);
		}
		base.Redraw(offx, offy);

	}

	public override void Update()
	{
		base.Update();
		whitenessFade -= Time.unscaledDeltaTime * 0.5f;
	}

	
	
	void CheckEndingAndLooping()
	{
		
		if (CurrentProgress >= 1 && TunnelsManager.Instance.OverrideProgress == false) {
			if (loop == false) {
				finished = true;
			} else {
				if (direction > 0) {
					CurrentProgress = 0;
					currentFrame = 0;
				} else {
					currentFrame = recordedTexts.Count - 1;
					CurrentProgress = 0;
				}
			}

			// Without StayOnLastFrame, the end frame paints nothing here; with it, progress is
			// pinned so the last frame in the direction of play stays on screen.
			if (!StayOnLastFrame) return;
			if (direction > 0) {
				CurrentProgress = 1.0f;
				currentFrame = recordedTexts.Count - 1;
			} else {
				CurrentProgress = 1.0f;
				currentFrame = 0;
			}


		}
		if (!finished || StayOnLastFrame) {
			
			char currentColorC;
			int count = 0;
			int resx = SHGUI.current.resolutionX;
			int resy = SHGUI.current.resolutionY;
       
			for (int x = 0; x < SHGUI.current.resolutionX; x++)
			{
				for (int y = 0; y < SHGUI.current.resolutionY; y++)
				{
					// count walks the colour row linearly, and the pixel position is derived from
					// it (count % resx, count / resx).
					currentColorC = recordedTexts.color [currentFrame][count];
					// With IgnoreWhite, 'F' cells are left as they are on the front buffer, while
					// the back buffer is still cleared.
					if (!IgnoreWhite || currentColorC != 'F')
					{
						var color = SHGUI.current.ColorStringToColor(currentColorC);
						SHGUI.current.SetPixelFront('▓', count % resx, count / resx, currentColorC);
					}

					SHGUI.current.SetPixelBack(' ', count % resx, count / resx, '0');
					count++;
				}
			}
        
			
		}  
       
	}

}
