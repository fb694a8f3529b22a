/*
 * Cycles through a list of padded, centred ASCII arts, morphing each into the next with particles.
 * NextAsciiArt makes the next art the destination; CreateParticlesFromCurrentView turns every
 * non-space character of the previous art (or, the first time, of the front screen buffer) into a
 * particle, clones extras to match the destination, shuffles and staggers them; SetupMorph sends
 * each to the nearest unused goal cell. Update ticks the particles and, once all have finished,
 * fires OnMorphFinished, hands the morph sound to AudioFadeOutAndDestroy, plays an end clip and
 * starts the next morph. Redraw draws the particles over the base view.
 */
using Utilities.CameraEffects;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class AppAsciiMorph : SHGUIview {
	public List<string> AsciiArts = new List<string>();

	/// <summary>
	/// Starts at -1 so the first NextAsciiArt moves to index 0 with an empty previousMorph.
	/// </summary>
	private int currentAsciiArtID = -1;
	private string destinationMorph = "";
	private string destinationColors = "";

	public List<SHGUImorphparticle> particles;
	private bool[] usedDestinationPositions;

	private List<GoalPosition> goalPositions = new List<GoalPosition>();

	private AudioSource morphSound;

	private bool finished = true;

	public Action OnMorphFinished;

	private void Init() {
		particles = new List<SHGUImorphparticle>();

		SHGUIrect rect = new SHGUIrect(0, 0, SHGUI.current.resolutionX, SHGUI.current.resolutionY, '0');

		rect.PunchIn(1.0f);

		AddSubView(rect);

		// An empty previousMorph makes the first morph take its particles from the current front
		// buffer.
		previousMorph = "";

		allowCursorDraw = false;

		currentAsciiArtID = -1;

		NextAsciiArt();
	}

	public AppAsciiMorph(string[] asciiArts) {
		foreach(var a in asciiArts)
			AsciiArts.Add(SHGUI.current.GetPaddedAndCenteredAsciiArtByName(a));
		
		Init();
	}

	public AppAsciiMorph() {
		AsciiArts.Add(SHGUI.current.GetPaddedAndCenteredAsciiArtByName("supersmall"));
		AsciiArts.Add(SHGUI.current.GetPaddedAndCenteredAsciiArtByName("hotsmall"));
		AsciiArts.Add(SHGUI.current.GetPaddedAndCenteredAsciiArtByName("Addict"));
		AsciiArts.Add(SHGUI.current.GetPaddedAndCenteredAsciiArtByName("Dark alley"));
		AsciiArts.Add(SHGUI.current.GetPaddedAndCenteredAsciiArtByName("Subway station"));
		AsciiArts.Add(SHGUI.current.GetPaddedAndCenteredAsciiArtByName("Dog"));

		
		AsciiArts.Add(SHGUI.current.GetPaddedAndCenteredAsciiArtByName("supersmall"));
		AsciiArts.Add(SHGUI.current.GetPaddedAndCenteredAsciiArtByName("hotsmall"));
		AsciiArts.Add(SHGUI.current.GetPaddedAndCenteredAsciiArtByName("Brain"));
		AsciiArts.Add(SHGUI.current.GetPaddedAndCenteredAsciiArtByName("cubes"));
		AsciiArts.Add(SHGUI.current.GetPaddedAndCenteredAsciiArtByName("tri"));
		

		Init();
	}

	public void CreateParticlesFromCurrentView() {
		particles = new List<SHGUImorphparticle>();

		int destinationMorphParticleCount;
		int sourceMorphParticleCount;

		// First morph: every non-space character on the front buffer becomes a particle in colour
		// 'z' with 1.5 s travel.
		if (previousMorph == "") {
			for (int x = 0; x < SHGUI.current.resolutionX; x++) {
				for (int y = 0; y < SHGUI.current.resolutionY; y++) {
					char c = SHGUI.current.GetPixelFront (x, y);
					char cc = SHGUI.current.GetColorFront (x, y);

					if (c != ' ') {
						var newParticle = new SHGUImorphparticle (c, x, y, 'z');
						newParticle.elapsedTime = -0.5f;
						newParticle.travelTime = 1.5f;
						particles.Add (newParticle);
					}
				}
			}
		} else {
			
			for (int i = 0; i < previousMorph.Length; i++) {
				if (previousMorph [i] != ' ') {
					// Maps the flat index to a cell: with resolutionX 80, i = 165 gives y = 2 and
					// x = 5.
					int y = i / SHGUI.current.resolutionX;
					int x = i - SHGUI.current.resolutionX * y;

					var newParticle = new SHGUImorphparticle(previousMorph[i], x, y, '3');
					newParticle.elapsedTime = -0.5f;
					newParticle.travelTime = 1.0f;
					newParticle.GlitchOnTransition = false;
					newParticle.AfterGlowTime = 0.1f;
					newParticle.finalColor = '4';
					particles.Add (newParticle);
				}
			}
		}

		sourceMorphParticleCount = particles.Count;
		destinationMorphParticleCount = CalculateDestinationParticleCount ();

		// Clones random existing particles until the count matches the destination's non-space
		// characters; with no source particles nothing is cloned, and surplus source particles are
		// kept.
		if (sourceMorphParticleCount < destinationMorphParticleCount && sourceMorphParticleCount > 0) {
			for (int i = sourceMorphParticleCount; i < destinationMorphParticleCount; i++) {
				SHGUImorphparticle p = particles [UnityEngine.Random.Range (0, sourceMorphParticleCount)];
				particles.Add (new SHGUImorphparticle(p));
			}
		}

		sourceMorphParticleCount = particles.Count;
		destinationMorphParticleCount = CalculateDestinationParticleCount ();

	    // Shuffles by random Guid keys, then staggers starts by -sqrt(i) * 0.15, replacing the
	    // -0.5 set above: particle 100 waits 1.5 s and particle 400 only 3 s.
	    particles = particles.OrderBy(a => Guid.NewGuid()).ToList();

		for (int i = 0; i < particles.Count; i++) {
			particles [i].elapsedTime = -Mathf.Sqrt (i) * 0.15f;
		}
	}

	private int CalculateDestinationParticleCount() {
		int sum = 0;

		for (int i = 0; i < destinationMorph.Length; i++) {
			if (destinationMorph [i] != ' ')
				sum++;
		}

		return sum;
	}
	
	public void SetupMorph() {
		int x = 0, y = 0;

		goalPositions = new List<GoalPosition> ();

		// x and y track the cell of index i, wrapping at resolutionX, so each non-space
		// destination character yields one goal.
		for (int i = 0; i < destinationMorph.Length; i++) {
			if (destinationMorph [i] != ' ') {
				var newPos = new GoalPosition () {
					postion = new Vector2 (x, y),
					alreadyUsed = false,
					targetChar = destinationMorph [i]
				};

				goalPositions.Add (newPos);
			}

			x++;
			if (x >= SHGUI.current.resolutionX) {
				y++;
				x = 0;
			}
		}

		foreach (var p in particles) {
			char targetChar;

			var target = FindClosestGoalPosition (p.x, p.y, destinationMorph, out targetChar);
			p.SetGoal ((int)target.x, (int)target.y);
			p.IsAlreadyAssigned = true;
			p.targetChar = targetChar;
		}

		foreach (var p in particles) {
			if (!p.IsAlreadyAssigned)
				p.SetGoal (-10, -10);
		}
	}

	/// <summary>
	/// Linear search for the nearest goal not yet used, which it then marks used; ties keep the
	/// earlier goal. Once every goal is used all become eligible again, so surplus particles share
	/// cells. With no goals it returns (0, 0) and a space.
	/// </summary>
	private Vector2 FindClosestGoalPosition(int aX, int aY, string positionsString, out char targetChar) {
		Vector2 goal = Vector2.zero;
		targetChar = ' ';

		float targetDist = float.MaxValue;

		int index = -1;
		
		// Check if any position is still unused
		bool anyUnused = goalPositions.Any(p => !p.alreadyUsed);

		for (int i = 0; i < goalPositions.Count; i++) {
			// Only consider unused positions if there are still unused ones available
			if (!goalPositions[i].alreadyUsed || !anyUnused) {
				float dist = Vector2.Distance(new Vector2(aX, aY), goalPositions[i].postion);
				
				if (dist < targetDist) {
					targetDist = dist;
					goal = goalPositions[i].postion;
					targetChar = goalPositions[i].targetChar;
					index = i;
				}
			}
		}

		if (index != -1) {
			goalPositions[index].alreadyUsed = true;
		}

		return goal;
	}

	private SHGUImorphparticle FindClosestUnusedParticle(int x, int y) {
		float distance = Int32.MaxValue;
		SHGUImorphparticle closestParticle = null;

		foreach (var p in particles) {
			if (p.IsAlreadyAssigned)
				continue;

			float currentDistance = Vector2.Distance(new Vector2(p.x, p.y), new Vector2(x, y));

			if (currentDistance < distance) {
				closestParticle = p;
				distance = currentDistance;
			}
		}

		if (closestParticle == null)
			closestParticle = new SHGUImorphparticle(StringScrambler.GetGlitchChar(), 0, 0);

		return closestParticle;
	}

	public override void Update ()
	{
		base.Update ();

		if (hidden) {
			return;
		}

		// Reset each frame; any particle not yet finished clears it again.
		finished = true;

		for (int i = 0; i < particles.Count; i++) {
			particles [i].Update ();

			if (!particles [i].finished)
				finished = false;
		}

		// cleanedUpAfterFinish makes this run once per morph; NextAsciiArt clears it and the next
		// morph starts at once, so the arts loop without end.
		if (finished && !cleanedUpAfterFinish) {
			cleanedUpAfterFinish = true;

			if (OnMorphFinished != null)
				OnMorphFinished ();

			// Guarded because the morph sound may be null or its object already destroyed.
			if (morphSound != null && morphSound.gameObject != null) {
				morphSound.gameObject.AddComponent<AudioFadeOutAndDestroy>();
			}

			AudioManager.Instance.PlayClip(AudioManager.AudioClips["MorphEnd"], null, 1f, AudioManager.Instance.mixerInterfaceSFX);

			NextAsciiArt();
		}
	}

	public override void Redraw (int offx, int offy)
	{
		base.Redraw (offx, offy);

		for (int i = 0; i < particles.Count; i++) {
			particles [i].Redraw (offx, offy);
		}
	}

	private string previousMorph;

	private void PlayMorphStartSound() {
		CameraEffectsManager.Instance["RedTextPunch"].Play();

		AudioManager.Instance.PlayClip(AudioManager.AudioClips["MorphStart"], null, 1f, AudioManager.Instance.mixerInterfaceSFX);
		morphSound = AudioManager.Instance.PlayClip (AudioManager.AudioClips ["Morph"], null, 1, AudioManager.Instance.mixerInterfaceSFX);
	}

	private void NextAsciiArt() {
		if (currentAsciiArtID >= 0 && currentAsciiArtID < AsciiArts.Count)
			previousMorph = AsciiArts [currentAsciiArtID];
		else
			previousMorph = "";

		// Wraps to the first art after the last; AsciiArts must not be empty, or the modulo throws
		// DivideByZeroException.
		currentAsciiArtID = (currentAsciiArtID + 1) % AsciiArts.Count;

		destinationMorph = AsciiArts [currentAsciiArtID];
		destinationColors = AsciiArts [currentAsciiArtID];

		usedDestinationPositions = new bool[destinationMorph.Length];

		CreateParticlesFromCurrentView ();

		SetupMorph ();

		finished = false;
		cleanedUpAfterFinish = false;
	}

	private bool cleanedUpAfterFinish;
}
