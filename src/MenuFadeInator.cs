/*
 * Fades the camera in on start when no ApproachingBase exists.
 */
using UnityEngine;


public class MenuFadeInator : MonoBehaviour {

	
	void Start () {
		
		if (GameObject.FindObjectOfType<ApproachingBase>() == null) CameraManager.Instance.FadeIn(0);
	}
}
