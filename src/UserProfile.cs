/// <summary>
/// One telemetry event as GameSight posts it: the device, the event's name, the operating system
/// and the screen size.
/// </summary>
public class UserProfile
{
    public string deviceId;
    public string eventName;
    public string os;
    public string resolution;

    public UserProfile(string deviceId, string eventName, string os, string resolution)
    {
        this.deviceId = deviceId;
        this.eventName = eventName;
        this.os = os;
        this.resolution = resolution;
    }
}
