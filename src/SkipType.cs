using InputSystem;

/// <summary>
/// The skip-button states that count as the skip trigger being held (down this frame or still
/// pressed).
/// </summary>
public static class SkipType
{
    public const SHInput.ButtonState RightTrigger = SHInput.ButtonState.down | SHInput.ButtonState.pressed;
}
