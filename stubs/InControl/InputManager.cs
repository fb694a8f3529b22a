// Stand-in for InControl.InputManager (the game's modified copy): one keyboard and mouse device, no gamepad attached.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace InControl
{
    public static class InputManager
    {
        static ReadOnlyCollection<InputDevice> devices;
        static InputDevice activeDevice;

        public static ReadOnlyCollection<InputDevice> Devices { get { Setup(); return devices; } }
        public static InputDevice ActiveDevice { get { Setup(); return activeDevice; } set { Setup(); activeDevice = value; } }

        static void Setup()
        {
            if (devices != null) return;
            activeDevice = new InputDevice(new KeyboardMouseProfile());
            devices = new List<InputDevice> { activeDevice }.AsReadOnly();
        }
    }
}
