// Stand-in for InControl's input sources (modified copy): keys, mouse buttons and mouse axes read from the engine's Input,
// now or as they stood in the frame before.
using System.Linq;
using UnityEngine;

namespace InControl
{
    public interface InputControlSource
    {
        float GetValue(bool previousFrame);
    }

    public class UnityKeyCodeSource : InputControlSource
    {
        public KeyCode[] KeyCodeList;
        public UnityKeyCodeSource(params KeyCode[] keyCodeList) { KeyCodeList = keyCodeList; }

        public string GetName(int index) { return index < KeyCodeList.Length ? KeyCodeList[index].ToString() : ""; }
        public float GetValue(bool previousFrame) { return KeyCodeList.Any(k => Held(k, previousFrame)) ? 1f : 0f; }

        // Held last frame: held now but not pressed this frame, or released this frame.
        internal static bool Held(KeyCode key, bool previousFrame)
        {
            if (!previousFrame) return Input.GetKey(key);
            return !Input.GetKeyDown(key) && (Input.GetKey(key) || Input.GetKeyUp(key));
        }
    }

    public class UnityMouseButtonSource : InputControlSource
    {
        public int ButtonId;
        public UnityMouseButtonSource(int buttonId) { ButtonId = buttonId; }
        public float GetValue(bool previousFrame) { return UnityKeyCodeSource.Held(KeyCode.Mouse0 + ButtonId, previousFrame) ? 1f : 0f; }
    }

    public class UnityMouseAxisSource : InputControlSource
    {
        public string MouseAxisQuery;
        float seen, last;
        int frame = -1;

        public UnityMouseAxisSource(string axis) { MouseAxisQuery = "Mouse " + axis; }

        // The value before is known when this axis was read in the frame before; otherwise it counts as unchanged.
        public float GetValue(bool previousFrame)
        {
            if (frame != Time.frameCount)
            {
                float now = Input.GetAxisRaw(MouseAxisQuery);
                last = frame == Time.frameCount - 1 ? seen : now;
                seen = now;
                frame = Time.frameCount;
            }
            return previousFrame ? last : seen;
        }
    }
}
