namespace InputSystem
{
    /// <summary>
    /// The skip state's bit for a click of the mouse's left button (the primary action).
    /// </summary>
    public static class DriverButton
    {
        public const SHInput.ButtonState MouseLeft = SHInput.ButtonState.down;
    }
}
