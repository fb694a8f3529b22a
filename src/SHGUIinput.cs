/// <summary>
/// Input the terminal views receive: one key per frame from SHInputGUI, and the scroll direction
/// with mouse input.
/// </summary>
[System.Flags]
public enum SHGUIinput
{
    none = 0,
    up = 1,
    down = 2,
    left = 4,
    right = 8,
    enter = 16,
    esc = 32,
    any = 64,
    z = 128,
    x = 256,
    space = 512
}
