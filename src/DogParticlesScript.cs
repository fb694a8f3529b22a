/*
 * Each frame, turns unscaled time into three stepped phase values and writes them to the particle
 * renderer's material as _Phase1 to _Phase3, so the stepping continues while game time is paused
 * or slowed.
 */
using UnityEngine;

public class DogParticlesScript : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {
		float phase1 = 1;
        float phase2 = 1;
        float phase3 = 1;

		// Flooring time times a rate gives a step count; modulo 25 times 0.1 keeps each phase
		// between 0 and 2.4 in 0.1 steps. Example: at time 1.0, 502 % 25 = 2, so phase1 is 0.2.
		phase1 = 0.1f * (Mathf.Floor((Time.unscaledTime) * 502) % 25);
		phase2 = 0.1f * (Mathf.Floor((Time.unscaledTime) * 102) % 25);
		phase3 = 0.1f * (Mathf.Floor((Time.unscaledTime) * 802) % 25);

        this.GetComponent<ParticleSystem>().GetComponent<Renderer>().material.SetFloat("_Phase1", phase1);
        this.GetComponent<ParticleSystem>().GetComponent<Renderer>().material.SetFloat("_Phase2", phase2);
        this.GetComponent<ParticleSystem>().GetComponent<Renderer>().material.SetFloat("_Phase3", phase3);
	}
}
