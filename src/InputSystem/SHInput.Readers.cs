namespace InputSystem
{
    /// <summary>
    /// The rest of SHInput: the general (skip, leave to menu), action (attack, throw, restart) and
    /// camera readers, and the names callers give the skip state's bits.
    /// </summary>
    public abstract partial class SHInput
    {
        public static GeneralInput general = new GeneralInput();
        public static SHInputActions actions = new SHInputActions();
        public static SHInputCamera camera = new SHInputCamera();

        static partial void InitializeOthers()
        {
            general = new GeneralInput();
            actions = new SHInputActions();
            camera = new SHInputCamera();
        }

        // A click of the primary or secondary button: both feed the one skip state, so both name its first-frame bit.
        public static class Buttons
        {
            public const ButtonState Primary = ButtonState.down;
            public const ButtonState Secondary = ButtonState.down;
        }

        public static class ByteButton
        {
            public const ButtonState Back = ButtonState.down;
            public const ButtonState Start = ButtonState.down;
        }
    }
}
