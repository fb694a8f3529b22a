/*
 * Runs in the editor as well as in play, and each frame sets the target active while playing or
 * while JestemCzarekChceToWidziecCalyCzas is set, and inactive otherwise.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DeactivateInEditor : MonoBehaviour {
	public GameObject objectToDeactivate;
	public bool JestemCzarekChceToWidziecCalyCzas;

	bool pauseDeactivation = false;

	void Start () {}
	
	void Awake () {}
	
	void Update(){
		pauseDeactivation = JestemCzarekChceToWidziecCalyCzas;
		if (objectToDeactivate != null) {
			if (Application.isPlaying || pauseDeactivation) {
				objectToDeactivate.SetActive (true);
			} else {
				objectToDeactivate.SetActive (false);
			}
		}
	}
}
