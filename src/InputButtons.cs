/// <summary>
/// The skip state's bits while the skip button is held: its first frame and the frames after.
/// </summary>
public static class InputButtons
{
    public const InputSystem.SHInput.ButtonState Hold = InputSystem.SHInput.ButtonState.down | InputSystem.SHInput.ButtonState.pressed;
}
