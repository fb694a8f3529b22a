/// <summary>
/// The overlay's material choice. The value indexes OverlayQueue.defaultMaterials, so the order
/// matches the list it builds (Transparent, Transparent, Additive, Multiply, Blur, Bloom); Custom
/// uses the object's own material.
/// </summary>
public enum OverlayMaterial
{
    Default,
    Transparent,
    Add,
    Multiply,
    Blur,
    Bloom,
    Custom
}
