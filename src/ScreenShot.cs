/*
 * Saves screenshots on key presses: J writes one at screen resolution, and ] writes one into a
 * fullsize subfolder at three times the resolution, so a 1920x1080 screen gives 5760x3240.
 */
using System;
using UnityEngine;

public class ScreenShot : MonoBehaviour {
    
    // Update is called once per frame
	void Update () {
	    if (Input.GetKeyDown("j")) {
            // A random number from 0 to 9999 keeps apart the names of shots taken within the same
            // second.
            string randomDeviceID = (UnityEngine.Random.Range(0, 10000)).ToString();

	        ScreenCapture.CaptureScreenshot("Screenshots/SUPERSHOT-" + System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + "-(" + randomDeviceID +
	                                      ")" +
	                                      ".png", 1);
            Debug.Log("Normal size screenshot saved!");
        }

        if (Input.GetKeyDown("]"))
	    {
            string randomDeviceID = (UnityEngine.Random.Range(0, 10000)).ToString();
	        
	        ScreenCapture.CaptureScreenshot("Screenshots/fullsize/SUPERSHOT-" + System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + "-(" + randomDeviceID +
	                                      ")" +
	                                      ".png", 3);
	        Debug.Log("Supersampled screenshot saved!");
	    }
	}
}
