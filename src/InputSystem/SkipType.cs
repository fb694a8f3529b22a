// The skip state's bit for a pull of the right trigger (or its keyboard binding, the primary action).
namespace InputSystem
{
    public static class SkipType
    {
        public const SHInput.ButtonState RightTrigger = SHInput.ButtonState.down;
    }
}
