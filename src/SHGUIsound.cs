// The terminal's short interface sounds, played by name through SHGUI.PlaySound.
public enum SHGUIsound
{
    incomingmessage,
    noescape,
    piOSLaunch,
    ping,
    pong,
    redtick
}
