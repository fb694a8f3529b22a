/// <summary>
/// How a broken pane's shards fly apart: from the hit point or along the pane.
/// </summary>
public enum GlassScatterType
{
    Radial,
    Planar
}
