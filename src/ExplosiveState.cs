/// <summary>
/// The stages of an Explosive: idle until armed, counting down, blowing up, done.
/// </summary>
public enum ExplosiveState
{
    Idle,
    Armed,
    Exploding,
    Ended
}
