/*
 * Collects debug text from static Write calls into one shared buffer and, each frame in a debug
 * build with MainDebug.active set, shows it on a GUIText and empties it.
 */
using UnityEngine;
using System.Text;

public class DebugText : MonoBehaviour {
	public GUIText textFrame;

	void Start () {
		text = new StringBuilder();

		if(!Debug.isDebugBuild)
		{
			textFrame.text = "";
			textFrame.enabled = false;
		}

	}

	/// <summary>
	/// Static and created in Start, so writes made before any Start has run are dropped.
	/// </summary>
	private static StringBuilder text;
	void Update () {
		if (Debug.isDebugBuild && MainDebug.active) {
			textFrame.text = text.ToString ();
			// Emptied after each display, so callers must write again every frame.
			text.Remove(0,text.Length);
		}
	}

	public static void Write(object msg) {
		if (!Debug.isDebugBuild || text == null)return;
		text.Append (msg.ToString());
	}

	public static void WriteLine(object msg) {
		if (!Debug.isDebugBuild) return;
		if (text != null) text.AppendLine (msg.ToString());
	}

	public static void WriteFloat(string key, float val) {
		if (!Debug.isDebugBuild || text == null)return;
		text.Append (key);
		text.Append(": ");
		text.AppendLine (val.ToString ());
	}

    public static void WriteSliderZeroOne(string key, float val)
    {
    }
    public static void WriteSliderRange(string key, float val, float min, float max)
    {
        WriteFloat(key, val);
    }
}
