using UnityEngine;

namespace InputSystem
{
    /// <summary>
    /// SHInput.camera: the look delta in degrees this frame, the mouse scaled by the look's
    /// sensitivity, a pad stick past its dead zone curved by its exponent; none while camera input
    /// is turned off.
    /// </summary>
    public class SHInputCamera : SHInput
    {
        public struct InputData
        {
            public Vector2 delta;
        }

        static bool inputOn = true;
        CameraLook look;
        InputData data;

        public void Init(CameraLook cameraLook)
        {
            look = cameraLook;
        }

        // Turning input back on gives the looks their full sensitivity (CameraLook starts them at zero).
        public static void TurnInput(bool on)
        {
            inputOn = on;
            if (!on) return;
            foreach (CameraLook l in Object.FindObjectsOfType<CameraLook>())
            {
                l.sensitivityX = l.originalSensitivityX;
                l.sensitivityY = l.originalSensitivityY;
                l.gamepadSensitivityX = l.originalGamepadSensitivityX;
                l.gamepadSensitivityY = l.originalGamepadSensitivityY;
            }
        }

        public InputData GetInput()
        {
            if (!Update())
                return data;

            Vector2 delta = Vector2.zero;
            if (inputOn && look != null)
            {
                foreach (InControl.InputDevice device in InControl.InputManager.Devices)
                {
                    float x = device.RightStick.X, y = device.RightStick.Y;
                    if (device.Name == "Keyboard/Mouse")
                    {
                        delta.x += x * look.sensitivityX;
                        delta.y += y * look.sensitivityY;
                        continue;
                    }
                    float deadzone = nintendoSwitch ? look.switchDeadzone : look.gamepadDeadzone;
                    float exponent = nintendoSwitch ? look.switchExponentiality : look.gamepadExponentiality;
                    float scale = Time.unscaledDeltaTime * 60f;
                    if (Mathf.Abs(x) > deadzone)
                        delta.x += Mathf.Sign(x) * Mathf.Pow(Mathf.Abs(x), exponent) * (nintendoSwitch ? look.switchSensitivityX : look.gamepadSensitivityX) * scale;
                    if (Mathf.Abs(y) > deadzone)
                        delta.y += Mathf.Sign(y) * Mathf.Pow(Mathf.Abs(y), exponent) * (nintendoSwitch ? look.switchSensitivityY : look.gamepadSensitivityY) * scale;
                }
            }

            data = new InputData() { delta = delta };
            return data;
        }
    }
}
