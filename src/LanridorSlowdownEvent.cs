// The moments BralarixRecorder marks for a replay slowdown.
public enum LanridorSlowdownEvent
{
    BulletKill,
    MeleeKill,
    Stun,
    Pickup,
    Throw
}
