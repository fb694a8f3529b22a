// Stand-in for InControl's CustomInputDeviceProfile (modified copy): named mappings from sources to controls, looked up
// and rebound by handle.
using System.Linq;
using UnityEngine;

namespace InControl
{
    public class InputControlMapping
    {
        public string Handle;
        public InputControlType Target;
        public InputControlSource Source;
        public bool RebindableKey;
        public bool MoveKey;
    }

    public class CustomInputDeviceProfile
    {
        public string Name;
        public InputControlMapping[] ButtonMappings = new InputControlMapping[0];
        public InputControlMapping[] AnalogMappings = new InputControlMapping[0];

        public InputControlMapping this[string handle] { get { return AnalogMappings.Concat(ButtonMappings).FirstOrDefault(m => m.Handle == handle); } }

        public static InputControlSource KeyCodeButton(params KeyCode[] keyCodeList) { return new UnityKeyCodeSource(keyCodeList); }

        // Of the mappings onto one control, the source furthest from rest wins.
        internal float Read(InputControlType target, bool previousFrame)
        {
            float value = 0f;
            foreach (InputControlMapping m in AnalogMappings.Concat(ButtonMappings))
            {
                if (m.Target != target) continue;
                float v = m.Source.GetValue(previousFrame);
                if (Mathf.Abs(v) > Mathf.Abs(value)) value = v;
            }
            return value;
        }
    }
}
