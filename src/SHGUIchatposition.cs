// Where SHGUIchatpositioner places its chat relative to its own x, y.
public enum SHGUIchatposition
{
    normal,
    right,
    Center,
    CenterOnlyX
}
