/*
 * Survives scene loads. Each frame it makes the first device with any input the active InControl
 * device, or else keeps the current active device, and refreshes the tutorial message whenever
 * that choice changes.
 */
using UnityEngine;

using InControl;

public class OnInputDeviceChangeTooltipUpdate : MonoBehaviour {

	private InputDevice currentDevice;

	void Awake() {
		GameObject.DontDestroyOnLoad(gameObject);
	}

	void Update() {

		if(InputManager.Devices == null)
			return;
		
		var device = InputManager.ActiveDevice;
		foreach(var inputDevice in InputManager.Devices) {
			if(inputDevice.AnyInput) {
				device = inputDevice;
				break;
			}

		}

		// Empty names and "None" are skipped. The check against currentDevice means the tutorial
		// refresh runs only on an actual switch.
		if(device != null && device.Name != "" && device.Name != "None" && device != currentDevice) {
			InputManager.ActiveDevice = currentDevice = device;
			TutorialManager.CURRENT.UpdateTutorialMessage();

		}



		Debug.Log ( TextManager.THIS.subtitleSHGUI.text);


	}
}
