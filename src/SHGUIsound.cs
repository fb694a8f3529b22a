/// <summary>
/// The terminal's short interface sounds, played by name through SHGUI.PlaySound.
/// </summary>
public enum SHGUIsound
{
    incomingmessage,
    noescape,
    piOSLaunch,
    ping,
    pong,
    redtick
}
