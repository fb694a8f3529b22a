/*
 * Collects replay controls into a new InputData object per updating call. Mark-time is a tracked
 * button state from the left mouse button or Action1. Discard comes from a right-mouse press, an
 * Action2 release or Escape. Start-capture comes from F5 or Action3 with a short lockout. When
 * Update() returns false, the previous object is returned.
 */
using UnityEngine;

namespace InputSystem
    {
    public class SHInputReplays : SHInput
    {
        public class InputData
        {
            public ButtonState markTimeBtn;
            public bool discardClip;
            public bool startCapturing;
        }

        private InputData data;

        /// <summary>
        /// Static, so the capture lockout is shared by every SHInputReplays instance.
        /// </summary>
        static bool doubleValueTest = false;
        static float doubleValueTimer = 0;
        private ButtonState lastMarkTimeState = ButtonState.unpressed;

        public InputData GetInput()
        {
            if (!Update())
                return data;

            // A fresh object on each updating call, so callers holding an earlier one keep its
            // values.
            data = new InputData();

            GetBtnStateMarkTime(data);
            GetBtnStateDiscardClip(data);
            GetBtnStateCapptureReplay(data);

            return data;
        }

        private void GetBtnStateMarkTime(InputData result)
        {
            bool mouseclick = false;

            mouseclick = mouseclick || Input.GetMouseButton(0);
            mouseclick = mouseclick || InControl.InputManager.ActiveDevice.Action1.IsPressed;


            lastMarkTimeState = CalcNewButtonState(mouseclick, lastMarkTimeState);

            result.markTimeBtn = lastMarkTimeState;
        }

        private void GetBtnStateDiscardClip(InputData result)
        {
            bool btn = false;

            btn = btn || Input.GetMouseButtonDown(1);
            btn = btn || InControl.InputManager.ActiveDevice.Action2.WasReleased;
            btn = btn || Input.GetKeyDown(KeyCode.Escape);

            result.discardClip = btn;
        }

        private void GetBtnStateCapptureReplay(InputData result)
        {
            bool btnPress = false;

            //Keyboard
            btnPress = btnPress || Input.GetKeyDown(KeyCode.F5);

            //Joystick
            btnPress = btnPress || InControl.InputManager.ActiveDevice.Action3.WasPressed;

            // Start-capture is debounced: after one press, further presses are ignored until 0.2 s
            // of real time have passed (the replay plays while level time all but stands still).
            if (!doubleValueTest & btnPress)
            {
                result.startCapturing = btnPress;

                doubleValueTest = true;
                doubleValueTimer = Time.unscaledTime;
                return;
            }

            // E.g. a press at 10.0 s sets the timer; later presses are ignored until a call after
            // 10.2 s clears the flag, and a press on a following call starts a capture.
            if (Time.unscaledTime > doubleValueTimer + 0.2f)
                doubleValueTest = false;


        }
    }
}
