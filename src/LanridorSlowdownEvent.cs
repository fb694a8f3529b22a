/// <summary>
/// The moments BralarixRecorder marks for a replay slowdown.
/// </summary>
public enum LanridorSlowdownEvent
{
    BulletKill,
    MeleeKill,
    Stun,
    Pickup,
    Throw
}
