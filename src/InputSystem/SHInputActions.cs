/*
 * Reads the active device's action buttons at most once per frame into an InputData snapshot, and
 * hands later callers in that frame the cached copy.
 */
namespace InputSystem
{
    /// <summary>
    /// SHInput.actions: attack (held), throw (the press) and restart (held) from the bound action
    /// buttons.
    /// </summary>
    public class SHInputActions : SHInput
    {
        public struct InputData
        {
            public bool attacking;
            public bool throwing;
            public bool restarting;
        }

        InputData data;

        public InputData GetInput()
        {
            if (!Update())
                return data;

            InControl.InputDevice device = InControl.InputManager.ActiveDevice;
            // Attacking also counts the right trigger pushed past half its travel; throwing uses
            // WasPressed, so it is true only on the frame Action2 goes down.
            data = new InputData()
            {
                attacking = device.Action1.IsPressed || device.RightTrigger > 0.5f,
                throwing = device.Action2.WasPressed,
                restarting = device.Action4.IsPressed
            };
            return data;
        }
    }
}
