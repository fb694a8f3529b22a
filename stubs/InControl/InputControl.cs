// Stand-in for InControl's InputControl and TwoAxisInputControl: a control's value this frame and the frame before, read
// from the engine's Input when asked (the same all frame long), so presses and releases are seen in the frame they happen.
using System;

namespace InControl
{
    public enum InputControlType
    {
        LeftStickUp, LeftStickDown, LeftStickLeft, LeftStickRight, RightStickX, RightStickY,
        DPadUp, DPadDown, DPadLeft, DPadRight, LeftTrigger, RightTrigger, LeftBumper, RightBumper,
        Action1, Action2, Action3, Action4, Button1, Start,
    }

    public class InputControl
    {
        readonly Func<bool, float> read;
        internal InputControl(Func<bool, float> read) { this.read = read; }

        public float Value { get { return read(false); } }
        float LastValue { get { return read(true); } }
        public bool IsPressed { get { return Value != 0f; } }
        public bool WasPressed { get { return IsPressed && LastValue == 0f; } }
        public bool WasReleased { get { return !IsPressed && LastValue != 0f; } }
        public bool HasChanged { get { return Value != LastValue; } }

        public static implicit operator float(InputControl control) { return control.Value; }
    }

    public class TwoAxisInputControl
    {
        readonly InputControl x, y;
        internal TwoAxisInputControl(InputControl x, InputControl y) { this.x = x; this.y = y; }

        public float X { get { return x.Value; } }
        public float Y { get { return y.Value; } }
        public bool HasChanged { get { return x.HasChanged || y.HasChanged; } }
    }
}
