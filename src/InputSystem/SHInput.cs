using UnityEngine;

namespace InputSystem
{
    /// <summary>
    /// Base of the SHInput* readers: each computes its input at most once per frame (Update() says
    /// when), and the statics hold the one reader per kind that the game asks.
    /// </summary>
    public abstract partial class SHInput
    {
        [System.Flags]
        public enum ButtonState
        {
            unpressed = 1,
            up = 2,
            down = 4,
            pressed = 8
        }

        // The ButtonState bits under the names some callers test them by.
        public static class InputState
        {
            public const ButtonState UP = ButtonState.up;
            public const ButtonState DOWN = ButtonState.down;
            public const ButtonState PRESSED = ButtonState.pressed;
        }

        public static SHInputGUI GUI = new SHInputGUI();
        public static SHInputMovement movement = new SHInputMovement();
        public static SHInputHotswitch hotswitch = new SHInputHotswitch();
        public static SHInputReplays replays = new SHInputReplays();

        // Platform flags: the pad-only paths are skipped on Switch, and Action2 is escape unless keyboard is set.
        public static bool nintendoSwitch = false;
        public static bool keyboard = false;

        int lastFrame = -1;

        public static void Initialize()
        {
            GUI = new SHInputGUI();
            movement = new SHInputMovement();
            hotswitch = new SHInputHotswitch();
            replays = new SHInputReplays();
            InitializeOthers();
        }

        // Other parts of SHInput (the general, action and camera readers) renew theirs here.
        static partial void InitializeOthers();

        // True on the first call in a frame: the caller then computes; later calls that frame reuse the result.
        protected bool Update()
        {
            if (lastFrame == Time.frameCount) return false;
            lastFrame = Time.frameCount;
            return true;
        }

        // unpressed -> down (first frame held) -> pressed (held) -> up (first frame released) -> unpressed.
        protected static ButtonState CalcNewButtonState(bool held, ButtonState last)
        {
            if (held)
                return (last == ButtonState.down || last == ButtonState.pressed) ? ButtonState.pressed : ButtonState.down;
            return (last == ButtonState.down || last == ButtonState.pressed) ? ButtonState.up : ButtonState.unpressed;
        }
    }
}
