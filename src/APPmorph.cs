/*
 * Turns the current screen into the picture from one frame of the "TunnelsSlow" recording. Each
 * visible character becomes a particle that flies to a cell of that frame and ends as a '▓' in the
 * frame's colour. The constructor captures and shuffles the particles, assigns their goals, and
 * starts the camera effect and sounds. Update advances the particles. Once all of them are
 * finished, it redraws the screen, fires OnMorphFinished, fades out the loop sound and plays the
 * end clip, all once.
 */
using System.Collections.Generic;
using SHLibrary;
using System.Linq;
using UnityEngine;

public class APPmorph : SHGUIview {
	string colorInitialValues = "";

	public char[] display;
	public char[] color;

	public List<SHGUImorphparticle> particles;

	private bool[] usedInitialValues;

	private AudioSource morphSound;

	List<GoalPosition> goalPositions = new List<GoalPosition>();

	public System.Action OnMorphFinished;
	private bool cleanedUpAfterFinish = false;

	public APPmorph()
	{
		particles = new List<SHGUImorphparticle>();
		
		var rect = new SHGUIrect(0, 0, SHGUI.current.resolutionX, SHGUI.current.resolutionY, '0', ' ', 2);
		rect.PunchIn(1);
		AddSubView(rect);
		
		ScriptableTunnel t = TunnelsManager.GetTexts("TunnelsSlow");
		// TunnelsLongStart is used as a fraction of the frame count, so 0.5 with 200 frames
		// selects frame 100's colour row.
		colorInitialValues = t.color[(int)(t.Count * TunnelsManager.Instance.TunnelsLongStart)];
		
		CreateParticlesFromCurrentView();
		allowCursorDraw = false;
		SetupMorph();
		
		Utilities.CameraEffects.CameraEffectsManager.Instance["RedTextPunch"].Play();
		
		AudioManager.Instance.PlayClip(AudioManager.AudioClips["MorphStart"], null, 1, AudioManager.Instance.mixerInterfaceSFX);
		morphSound = AudioManager.Instance.PlayClip(AudioManager.AudioClips["Morph"], null, 0.5f, AudioManager.Instance.mixerInterfaceSFX);
	}

	public void CreateParticlesFromCurrentView()
	{
		for (int x = 0; x < SHGUI.current.resolutionX; x++)
		{
			for (int y = 0; y < SHGUI.current.resolutionY; y++)
			{
				var c = SHGUI.current.GetPixelFront(x, y);
				var color = SHGUI.current.GetColorFront(x, y);

				if (c != ' ')
				{
					SHGUImorphparticle p = new SHGUImorphparticle(c, x, y, color);
					p.elapsedTime = Random.value * -2f;
					particles.Add(p);
				}
			}
		}

		// The shuffle randomises both the launch order and the order in which particles claim
		// goals in SetupMorph.
		particles = particles.OrderBy(p => System.Guid.NewGuid()).ToList();
		for (int n = 0; n < particles.Count; n++)
		{
			// The delays grow with the square root of the index, so launches are dense at first
			// and then thin out: particle 0 starts at once, particle 100 after 1.5 s, particle 400
			// after 3 s.
			particles[n].elapsedTime = -Mathf.Sqrt(n) * .15f;
		}



	}

	public void SetupMorph()
	{

		int cX = 0;
		int cY = 0;
		
		// The colour string is read row by row: cX wraps to 0 and cY increments at resolutionX.
		// Every character except '0' and '1' becomes a goal cell.
		for (int i = 0; i < colorInitialValues.Length; i++)
		{
			if (colorInitialValues[i] != '0' && colorInitialValues[i] != '1')
			{
				GoalPosition g = new GoalPosition();
				g.postion = new Vector2(cX, cY);
				g.alreadyUsed = false;
				g.targetChar = '▓';
				g.targetColor =(char)(colorInitialValues[i]);
				goalPositions.Add(g);
			}
			
			cX++; if (cX >= SHGUI.current.resolutionX) {
				cY++;
				cX = 0;
			}
		}

		for (int i = 0; i < particles.Count; i++)
		{
			var p = particles[i];
			// Particles claim goals in shuffled order, each taking the nearest free one, so the
			// assignment is greedy rather than globally shortest.
			Vector2 goal = FindClosestStartingPosition(p.x, p.y, colorInitialValues, out p.targetChar, out p.finalColor);
				p.SetGoal((int)(goal.x), (int)(goal.y));
			
		}
	}
	Vector2 FindClosestStartingPosition(int aX, int aY, string positionsString, out char targetChar, out char targetColor) {
		Vector2 result = Vector2.zero;
		targetChar = ' ';
		targetColor = 'w';
		float fDist = float.MaxValue;
		int index = -1;

		// Used goals are skipped only while free ones remain. Once all are taken, surplus
		// particles reuse the nearest goal and stack on it.
		bool anyAvailable = goalPositions.Any(p => !p.alreadyUsed);

		for (int i = 0; i < goalPositions.Count; i++)
		{
			if (goalPositions[i].alreadyUsed == true && anyAvailable) continue;
			float d = Vector2.Distance(new Vector2(aX,aY), goalPositions[i].postion);
			if (d < fDist)
			{
				fDist = d;
				result = goalPositions[i].postion;
				targetChar = goalPositions[i].targetChar;
				targetColor = goalPositions[i].targetColor;
				index = i;
			}
		}

		// With no goals at all, index stays -1 and the particle heads to (0,0) with a blank
		// character in 'w'.
		if (index != -1) goalPositions[index].alreadyUsed = true;

		return result;
	}

	SHGUImorphparticle FindClosestUnusedParticle(int x, int y) {
		float minDist = int.MaxValue;
		SHGUImorphparticle best = null;
		foreach (var v in particles) {
			if (!v.IsAlreadyAssigned) {
				float d = Vector2.Distance(new Vector2(v.x, v.y), new Vector2(x, y));
				if (d < minDist) {
					best = v;
					minDist = d;
				}
			}
		}
		if (best == null) {
			best = new SHGUImorphparticle(StringScrambler.GetGlitchChar(),0,0,'w');
		}
		return best;
	}

	public override void Update()
	{
		base.Update();
		// With no particles this stays true, so the finish steps run on the first Update.
		bool allFinished = true;
		for (int i = 0; i < particles.Count; i++)
		{
			particles[i].Update();
			if (!particles[i].finished) allFinished = false;
		}

		if (allFinished && !cleanedUpAfterFinish)
		{
			Redraw(0, 0);
			// The cleanup flag keeps this block, the callback and the sounds from repeating on
			// later frames.
			SHGUI.current.DontDrawCounter = 11;

			cleanedUpAfterFinish = true;
			Utilities.CameraEffects.CameraEffectsManager.Instance["RedTextPunch"].Play();
			OnMorphFinished?.Invoke();
			if (morphSound != null && morphSound.gameObject != null) morphSound.gameObject.AddComponent<AudioFadeOutAndDestroy>();
			AudioManager.Instance.PlayClip(AudioManager.AudioClips["MorphEnd"], null, 1, AudioManager.Instance.mixerInterfaceSFX);
		}
	}

	// Launched from the menu, Esc leaves it.
	public override void ReactToInputKeyboard(SHGUIinput key)
	{
		if (key == SHGUIinput.esc && !fadingOut) Kill();
	}

	public override void Redraw(int offx, int offy)
	{
		base.Redraw(offx, offy);
		
		for (int i = 0; i < particles.Count; i++)
		{
			particles[i].Redraw(offx, offy);
		}

	}
}

/// <summary>
/// GoalPosition is a class, so the list entry can be marked alreadyUsed in place.
/// </summary>
internal class GoalPosition
{
	public Vector2 postion;
	public bool alreadyUsed;
	public char targetChar;
	public char targetColor;
}
