// What GameSight posts for an event: the device, the event's name, the operating system and the screen resolution,
// written as JSON of its fields.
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
