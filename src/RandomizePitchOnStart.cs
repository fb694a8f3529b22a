/*
 * Shifts the AudioSource pitch once, at start, by a random offset of up to ±PitchRandomization.
 */
using UnityEngine;

public class RandomizePitchOnStart : MonoBehaviour {

    public float PitchRandomization = 0.4f;

    void Start() {
        if (PitchRandomization > 0) {
            // Random.value lies in 0..1, so a setting of 0.4 gives an offset between -0.4 and 0.4
            // around the pitch that is already set.
            GetComponent<AudioSource>().pitch += Random.value * PitchRandomization * 2 - PitchRandomization;
        }
    }
}
