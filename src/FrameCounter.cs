/*
 * Counts Update calls since the component started and draws that count in a labelled box near the
 * lower-right corner on every GUI pass.
 */
using UnityEngine;

public class FrameCounter : MonoBehaviour {
	public static int fontSize = 24;
	private int frameCount = 0;
	private int safeZone = 0;

	// Use this for initialization
	void Start () {
		// The margin is 5% of screen width and is taken off the box width; at 1920 wide it is 96,
		// so the box is 104 wide.
		safeZone = (int)(Screen.width * .05f);
	}

	void Update() {
		frameCount++;
	}

	void OnGUI() {
		// This edits the shared skin's Label style, so the settings also reach other default
		// labels.
		GUIStyle lStyle = GUI.skin.GetStyle("Label");	
		lStyle.fontSize = fontSize;
		lStyle.alignment = TextAnchor.LowerLeft;
		lStyle.wordWrap = false;

		GUIStyle bStyle = GUI.skin.GetStyle("Box");
		bStyle.alignment = TextAnchor.UpperRight;
		float height = lStyle.lineHeight + 16;

		Rect boundingBox = new Rect(Screen.width - 200, Screen.height - 100, 200 - safeZone, height);
		GUI.Box(boundingBox, "frame", bStyle);
		GUI.Label(boundingBox, frameCount.ToString());
	}

}
