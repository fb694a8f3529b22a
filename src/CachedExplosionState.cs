// The stages of a Shatterable: pre-cutting its slices, ready to shatter, shattering, done.
public enum CachedExplosionState
{
    Preparing,
    Ready,
    Exploding,
    Finished
}
