/*
 * Reads the active InControl device and builds the skip state and the menu-leave press. The skip
 * button's state is carried between calls in lastSkipState.
 */
namespace InputSystem
{
    /// <summary>
    /// SHInput.general: the skip button's state (any action button or the right trigger) and the
    /// leave-to-menu press.
    /// </summary>
    public class GeneralInput : SHInput
    {
        public static class skipButtonState
        {
            public const ButtonState A = ButtonState.down;
            public const ButtonState START = ButtonState.down;
        }

        public struct InputData
        {
            public ButtonState skipButton;
            public bool LeaveToMenu;
        }

        InputData data;
        ButtonState lastSkipState = ButtonState.unpressed;

        public InputData GetInput()
        {
            // When the base Update returns false, the last built data is returned unchanged.
            if (!Update())
                return data;

            InControl.InputDevice device = InControl.InputManager.ActiveDevice;
            // Held counts Action1, the right bumper, or the right trigger past half travel.
            bool held = device.Action1.IsPressed || device.RightBumper.IsPressed || device.RightTrigger > 0.5f;
            lastSkipState = CalcNewButtonState(held, lastSkipState);

            data = new InputData()
            {
                skipButton = lastSkipState,
                LeaveToMenu = device.GetControl(InControl.InputControlType.Start).WasPressed
            };
            return data;
        }
    }
}
