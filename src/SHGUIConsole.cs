/// <summary>
/// Console input kinds; NonMovement holds the skip bits that are not movement (pressed this frame
/// or held).
/// </summary>
public class SHGUIConsole
{
    [System.Flags]
    public enum SHConsoleInput
    {
        None = 0,
        NonMovement = 4 | 8
    }
}
