// Stand-in for the keyboard and mouse profile of the game's InControl copy: the actions the game names by handle, on their
// default keys; moves and actions are rebindable (SHControlsSettings), mouse look and Escape are not.
using UnityEngine;

namespace InControl
{
    public class KeyboardMouseProfile : CustomInputDeviceProfile
    {
        public KeyboardMouseProfile()
        {
            Name = "Keyboard/Mouse";
            AnalogMappings = new[]
            {
                Key("Move Forward", InputControlType.LeftStickUp, KeyCode.W, true),
                Key("Move Back", InputControlType.LeftStickDown, KeyCode.S, true),
                Key("Move Left", InputControlType.LeftStickLeft, KeyCode.A, true),
                Key("Move Right", InputControlType.LeftStickRight, KeyCode.D, true),
                new InputControlMapping { Handle = "Look X", Target = InputControlType.RightStickX, Source = new UnityMouseAxisSource("X") },
                new InputControlMapping { Handle = "Look Y", Target = InputControlType.RightStickY, Source = new UnityMouseAxisSource("Y") },
            };
            ButtonMappings = new[]
            {
                Key("Action", InputControlType.Action1, KeyCode.Mouse0),
                Key("Throw", InputControlType.Action2, KeyCode.Mouse1),
                Key("Use Skill", InputControlType.Action3, KeyCode.E),
                Key("Restart", InputControlType.Action4, KeyCode.R),
                Key("Jump", InputControlType.Button1, KeyCode.Space),
                new InputControlMapping { Handle = "Pause", Target = InputControlType.Start, Source = KeyCodeButton(KeyCode.Escape) },
            };
        }

        static InputControlMapping Key(string handle, InputControlType target, KeyCode key, bool move = false)
        {
            return new InputControlMapping { Handle = handle, Target = target, Source = KeyCodeButton(key), RebindableKey = true, MoveKey = move };
        }
    }
}
