// How a broken pane's shards fly apart: from the hit point or along the pane.
public enum GlassScatterType
{
    Radial,
    Planar
}
