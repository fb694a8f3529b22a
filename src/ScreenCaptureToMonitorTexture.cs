// Copies a camera's picture onto the in-world monitors; each instance is found by its object's name
// ("MonitorCapture", "AsciiCapture"). Nothing is drawn here, the switch is kept.
using System.Collections.Generic;
using UnityEngine;

public class ScreenCaptureToMonitorTexture : MonoBehaviour
{
    static readonly List<ScreenCaptureToMonitorTexture> instances = new List<ScreenCaptureToMonitorTexture>();

    void Awake()
    {
        instances.Add(this);
    }

    void OnDestroy()
    {
        instances.Remove(this);
    }

    public static ScreenCaptureToMonitorTexture GetInstance(string name)
    {
        return instances.Find(i => i != null && i.name == name);
    }
}
