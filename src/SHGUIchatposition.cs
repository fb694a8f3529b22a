/// <summary>
/// Where SHGUIchatpositioner places its chat relative to its own x, y.
/// </summary>
public enum SHGUIchatposition
{
    normal,
    right,
    Center,
    CenterOnlyX
}
