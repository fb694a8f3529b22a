using UnityEngine;

/// <summary>
/// Copies what a camera sees onto a monitor's texture; each capture is found by the name of its
/// object ("MonitorCapture", "AsciiCapture") and is switched on and off through enabled.
/// </summary>
public class ScreenCaptureToMonitorTexture : MonoBehaviour
{
    public static ScreenCaptureToMonitorTexture GetInstance(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go == null) go = new GameObject(name);
        ScreenCaptureToMonitorTexture capture = go.GetComponent<ScreenCaptureToMonitorTexture>();
        return capture != null ? capture : go.AddComponent<ScreenCaptureToMonitorTexture>();
    }
}
