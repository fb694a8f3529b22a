/// <summary>
/// The stages of a Shatterable: pre-cutting its slices, ready to shatter, shattering, done.
/// </summary>
public enum CachedExplosionState
{
    Preparing,
    Ready,
    Exploding,
    Finished
}
