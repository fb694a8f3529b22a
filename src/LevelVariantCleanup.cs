/*
 * Clears the static LevelSetup.inCore flag when its object starts.
 */
using UnityEngine;

public class LevelVariantCleanup : MonoBehaviour {

	void Start() {
		LevelSetup.inCore = false;
	}
}
