/// <summary>
/// How a Shatterable's slices fly apart: from the hit point, along the hit plane, from an
/// explosion, or not pushed.
/// </summary>
public enum ShatterScatterType
{
    Radial,
    Planar,
    Explosion,
    None
}
