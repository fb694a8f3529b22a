/*
 * Turns keyboard and controller state into one menu input per updating call, in priority order: an
 * arrow direction, then enter, then escape, then "any" when other input changed, else none. The
 * skip-button state is returned alongside it. When Update() returns false, the last result is
 * returned unchanged. Directions sum every device's left stick, the active device's D-pad and the
 * arrow keys, then apply a 0.5 threshold.
 */
using System;
using UnityEngine;

namespace InputSystem
{
    public class SHInputGUI : SHInput
    {
        private InputData data;
        private String inputStringOld;
        /// <summary>
        /// Carried across calls so CalcNewButtonState can compare the new press with the previous
        /// state.
        /// </summary>
        private SHInput.ButtonState lastSkipState = SHInput.ButtonState.unpressed;

        //STRUCTS
        public struct InputData
        {
            public SHGUIinput key;
            public SHInput.ButtonState skipButton;
        }

        //METHODS
        public InputData GetInput()
        {
            if (!Update())
                return data;

            InControl.InputDevice idevice = InControl.InputManager.ActiveDevice;

            // Skip counts as held while the right bumper or Action1 is held or the right trigger
            // is past halfway.
            bool result = InControl.InputManager.ActiveDevice.RightBumper.IsPressed ||
                InControl.InputManager.ActiveDevice.Action1.IsPressed ||
                InControl.InputManager.ActiveDevice.RightTrigger > 0.5f;

            // Updated before any early return, so the skip state advances on every updating call,
            // whatever key is reported.
            lastSkipState = CalcNewButtonState(result, lastSkipState);

            SHGUIinput arrowKey = GetArrowPressed();
            if (arrowKey != SHGUIinput.none)
            {
                return data = new InputData()
                {
                    key = arrowKey,
                    skipButton = lastSkipState
                };
            }

            if (CheckIfMashing())
                arrowKey = SHGUIinput.any;
            

            //Vrať enter
            result = Input.GetKeyDown(KeyCode.Return);
            result = result || Input.GetKeyDown(KeyCode.KeypadEnter);
            // Controller Action1 counts as enter only when the last frame took under 0.1 s of real
            // time.
            result = result || ((Time.unscaledDeltaTime < 0.1f) && idevice.Action1.WasPressed);
            if (result)
            {
                return data = new InputData()
                {
                    key = SHGUIinput.enter,
                    skipButton = lastSkipState
                };
            }

            //Vrať escape
            result = Input.GetKeyDown(KeyCode.Escape);
            result = result || idevice.GetControl(InControl.InputControlType.Start).WasPressed;
            // Action2 counts as escape only while the inherited keyboard flag is false.
            result = result || (!keyboard && idevice.Action2.WasPressed);
            if (result)
            {
                return data = new InputData()
                {
                    key = SHGUIinput.esc,
                    skipButton = lastSkipState
                };
            }

            data = new InputData()
            {
                key = arrowKey,
                skipButton = lastSkipState
            };

            return data;
        }

        /// <summary>
        /// For the keyboard/mouse device, the result is true when Input.inputString is non-empty
        /// and differs from the previous call's, so the same character on two calls in a row gives
        /// true, then false. Other devices count any stick or trigger change or a button press,
        /// except that nintendoSwitch makes them give false.
        /// </summary>
        private bool CheckIfMashing()
        {
            bool result = false;

            if (InControl.InputManager.ActiveDevice.Name == "Keyboard/Mouse")
            {
                result = result || 
                    (Input.inputString != "" && Input.inputString != inputStringOld);
                inputStringOld = Input.inputString;

                return result;
            }

            if (nintendoSwitch)
                return false;

            result = result || InControl.InputManager.ActiveDevice.LeftStick.HasChanged;
            result = result || InControl.InputManager.ActiveDevice.RightStick.HasChanged;
            result = result || InControl.InputManager.ActiveDevice.LeftTrigger.HasChanged;
            result = result || InControl.InputManager.ActiveDevice.RightTrigger.HasChanged;

            result = result || InControl.InputManager.ActiveDevice.LeftBumper.WasPressed;
            result = result || InControl.InputManager.ActiveDevice.RightBumper.WasPressed;

            //Joystick buttons
            result = result || InControl.InputManager.ActiveDevice.AnyButton.WasPressed;

            return result;
        }

        /// <summary>
        /// Returns input that contains arrow
        /// </summary>
        private SHGUIinput GetArrowPressed()
        {
            Vector2 vec = HandleArrowInput();

            // Vertical wins over horizontal, so a diagonal such as (0.8, -0.8) reports down.
            if (vec.y < -0.5f)
                return SHGUIinput.down;
            if (vec.y > 0.5f)
                return SHGUIinput.up;
            if (vec.x > 0.5f)
                return SHGUIinput.right;
            if (vec.x < -0.5f)
                return SHGUIinput.left;

            return SHGUIinput.none;
        }

        Vector2 HandleArrowInput()
        {
            Vector2 result = new Vector2(0, 0);

            for (int i = 0; i < InControl.InputManager.Devices.Count; i++)
            {
                var currDevice = InControl.InputManager.Devices[i];

                // Controller axes are squared with their sign kept, which flattens small
                // deflections: 0.6 becomes 0.36 and stays under the 0.5 threshold, while 0.75
                // gives about 0.56.
                result.x += currDevice.Name == "Keyboard/Mouse" ? currDevice.LeftStickX : Mathf.Pow(Mathf.Abs(currDevice.LeftStickX), 2) * Mathf.Sign(currDevice.LeftStickX);
                result.y += currDevice.Name == "Keyboard/Mouse" ? currDevice.LeftStickY : Mathf.Pow(Mathf.Abs(currDevice.LeftStickY), 2) * Mathf.Sign(currDevice.LeftStickY);
            }

            result.x += InControl.InputManager.ActiveDevice.DPadLeft.IsPressed ? -1 : 0;
            result.x += InControl.InputManager.ActiveDevice.DPadRight.IsPressed ? +1 : 0;

            result.y += InControl.InputManager.ActiveDevice.DPadUp.IsPressed ? +1 : 0;
            result.y += InControl.InputManager.ActiveDevice.DPadDown.IsPressed ? -1 : 0;

            //Keyboard arrows
            if (Input.GetKey(KeyCode.RightArrow)) result.x = 1;
            if (Input.GetKey(KeyCode.LeftArrow)) result.x = -1;
            if (Input.GetKey(KeyCode.UpArrow)) result.y = 1;
            if (Input.GetKey(KeyCode.DownArrow)) result.y = -1;

            return result;
        }
    }
}
