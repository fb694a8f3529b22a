/*
 * Reports whether Action3 was pressed on the active device as the hotswitch trigger; with
 * nintendoSwitch set it is always false, and calls where Update() returns false get the previous
 * result.
 */
using UnityEngine;

namespace InputSystem
    {
    public class SHInputHotswitch : SHInput
    {
        private InputData data;

        //STRUCTS
        public struct InputData
        {
            public bool activate;
        }

        //METHODS
        public InputData GetInput()
        {
            if (!Update())
                return data;

            //Player wants to use hotswitch
            bool result = false;
            result = result || (!nintendoSwitch && InControl.InputManager.ActiveDevice.Action3.WasPressed);

            data = new InputData()
            {
                activate = result
            };

            return data;
        }
    }
}
