/*
 * Keeps the rain particles' stretch in step with the game's time scale.
 */
using UnityEngine;

public class RainParticleTest : MonoBehaviour 
{
	[SerializeField]
	private float targetVelocityScale = 0.05f;

	private ParticleSystemRenderer particle;

	void Awake()
	{
		particle = GetComponent<ParticleSystemRenderer>();
	}

	void Update()
	{
		// Moves velocityScale 20% of the way toward timeScale × target each frame; from 0 at
		// timeScale 1 it becomes 0.01.
		particle.velocityScale += ((Time.timeScale * targetVelocityScale) - particle.velocityScale) * 0.2f;
	    TimeControl.MapRange(Time.timeScale, 0.005f, 0.65f, 0.1f, 0.015f);
	}
}
