/*
 * Plays a timed glitch: over the first 2 seconds after Start the particle material's _Phase goes
 * from 0 to 1, and from 3 to 6.5 seconds decalLight's intensity fades linearly from 0.5 to 0, then
 * stays 0.
 */
using UnityEngine;

public class glitchParticleAnimationScript : MonoBehaviour {

	private float startTime;
	private float finTime;
	private float lightFadeStart;
	private float lightFadeEnd;
	private float lightIntensity;
	public GameObject decalLight;

	// Use this for initialization
	void Start () {

		startTime = Time.time;
		finTime = startTime + 2.0f;
		lightFadeStart = startTime + 3.0f;
		lightFadeEnd = startTime + 6.5f;
		lightIntensity = 0.5f;
		decalLight.GetComponent<Light>().intensity = lightIntensity;
	}
	
	// Update is called once per frame
	void Update () {

		if (Time.time <= finTime) {
			
			float diff = (Time.time - startTime) / (finTime - startTime);
			GetComponent<ParticleSystem>().GetComponent<Renderer>().material.SetFloat("_Phase", diff);

		}

		if (Time.time > lightFadeStart && Time.time <= lightFadeEnd) {

			// At 4.75 s: 0.5 × (1 − 1.75 / 3.5) = 0.25.
			decalLight.GetComponent<Light>().intensity = lightIntensity * (1 - (Time.time - lightFadeStart) / (lightFadeEnd - lightFadeStart));

		} else if (Time.time > lightFadeEnd) {

			decalLight.GetComponent<Light>().intensity = 0f;
		}
	}
}
