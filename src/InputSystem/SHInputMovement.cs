/*
 * Produces jump and movement input per updating call, returning the stored previous result when
 * Update() returns false. Movement sums the left stick of every connected device, squaring
 * controller axes with their sign kept and passing keyboard/mouse axes through. Jump is Button1 or
 * a left trigger past halfway, suppressed while PlayerActions.CURRENT.BlockPlayerActions is set.
 */
using UnityEngine;

namespace InputSystem
    {
    public class SHInputMovement : SHInput
    {
        private InputData data;

        //STRUCTS
        public struct InputData
        {
            public bool jump;
            public Vector2 movement;
        }

        //METHODS
        public InputData GetInput()
        {
            if (!Update())
                return data;

            data = new InputData()
            {
                jump = HandleJumpInput(),
                movement = HandleMovementInput(),
            };

            return data;
        }
        

        Vector2 HandleMovementInput()
        {
            Vector2 result = Vector2.zero;

            InControl.InputDevice idevice = InControl.InputManager.ActiveDevice;

            for (int i = 0; i < InControl.InputManager.Devices.Count; i++)
            {

                idevice = InControl.InputManager.Devices[i];

                // Sums are not clamped, so a keyboard and a controller both pushed fully right
                // give x = 2.
                result.x += idevice.Name == "Keyboard/Mouse" ? idevice.LeftStickX : Mathf.Pow(Mathf.Abs(idevice.LeftStickX), 2) * Mathf.Sign(idevice.LeftStickX);
                result.y += idevice.Name == "Keyboard/Mouse" ? idevice.LeftStickY : Mathf.Pow(Mathf.Abs(idevice.LeftStickY), 2) * Mathf.Sign(idevice.LeftStickY);

            }

            return result;
        }


        bool HandleJumpInput()
        {
            bool result = false;

            result = result || InControl.InputManager.ActiveDevice.Button1.IsPressed;
            result = result || InControl.InputManager.ActiveDevice.LeftTrigger > 0.5f;

            return result && !PlayerActions.CURRENT.BlockPlayerActions;
        }
    }
    
}
