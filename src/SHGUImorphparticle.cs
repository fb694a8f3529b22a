/*
 * One character moving in a straight line from its start cell to a goal. SetGoal must run before
 * Update, since it fixes the start and end vectors. A negative elapsedTime holds the particle in
 * place as a delay, and it finishes AfterGlowTime after arriving. Redraw flickers the character
 * more as it travels, then shows targetChar in finalColor.
 */
using UnityEngine;

public class SHGUImorphparticle {
	char c;
	public int x;
	public int y;
	int startX;
	int startY;
	public char finalColor = 'w';
	public char color;
	int goalX = 32;
	int goalY = 12;
	float speed = 1.0f;
	public float travelTime = 0.3f;
	public char targetChar = '▓';
	public bool IsAlreadyAssigned = false;
	public bool finished = false;
	public bool GlitchOnTransition = true;

	public float elapsedTime;
	Vector2 start;
	Vector2 end;
	float distanceToTravel;

	public float AfterGlowTime;

	public SHGUImorphparticle(char c, int x, int y, char color = 'w') {
		this.c = c;
		this.x = x;
		this.y = y;
		this.color = color;
		this.startX = x;
		this.startY = y;
	}

	public SHGUImorphparticle(SHGUImorphparticle toCopy) {

		c = toCopy.c;
		x = toCopy.x;
		y = toCopy.y;
		color = toCopy.color;
		finalColor = toCopy.finalColor;

		startX = toCopy.startX;
		startY = toCopy.startY;

		goalX = toCopy.goalX;
		goalY = toCopy.goalY;

		IsAlreadyAssigned = toCopy.IsAlreadyAssigned;
		finished = toCopy.finished;

		travelTime = toCopy.travelTime;
		targetChar = toCopy.targetChar;

		elapsedTime = toCopy.elapsedTime;
		start = toCopy.start; 
		end =   toCopy.end;

	}

	public void SetGoal(int x, int y) {
		goalX = x;
		goalY = y;
		start = new Vector2(startX, startY);
		end = new Vector2(goalX, goalY);
	}
	public void Update() {
		if (finished) return;
		elapsedTime += Time.unscaledDeltaTime;
		// Clamping keeps a delayed particle at its start. With travelTime 0.3 and elapsed 0.15, it
		// is halfway there.
		Vector2 progress = start + (end - start) * ((Mathf.Clamp(elapsedTime, 0, travelTime)) / travelTime );

		x = (int)progress.x;
		y = (int)progress.y;

		// The cast truncates, so the goal cell is set exactly on arrival.
		if (elapsedTime > travelTime) {
			x = goalX;
			y = goalY;
		}
			
		if (elapsedTime > travelTime + AfterGlowTime) finished = true;
		

	}
	public void Redraw(int offx, int offy) {
		
		if (!finished) {

			char tmpC = c;
			// The chance of substitution equals the travel fraction, so at halfway the character
			// changes on about half of the frames.
			if (Random.value < Mathf.Clamp(elapsedTime, 0, travelTime) / travelTime) {
				if (GlitchOnTransition) {
					tmpC = StringScrambler.GetGlitchChar();
				}
				else {
					tmpC = targetChar;
				}
			}

			SHGUI.current.SetPixelFront(tmpC, x + offx, y + offy, color);
		}

		else {

			SHGUI.current.SetPixelFront(targetChar, x + offx, y + offy, finalColor);			
		}


	}


}
