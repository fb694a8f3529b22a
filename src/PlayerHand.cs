using UnityEngine;

/// <summary>
/// The empty hand in view: idle or hovering over something it could take, and the punch and throw
/// gestures, during which it counts as grabbing and keeps its gesture.
/// </summary>
public class PlayerHand : MonoBehaviour
{
    public enum State
    {
        Idle,
        Hover,
        Punch,
        Throw,
        Grab
    }

    public float GestureTime = 0.25f;
    State state;
    float gestureEnd = -1f;

    public bool IsGrabbing { get { return Time.time < gestureEnd; } }

    public State HandState
    {
        get { return state; }
        set { if (!IsGrabbing) state = value; }
    }

    public void Punch() { Gesture(State.Punch); }

    public void Throw() { Gesture(State.Throw); }

    public void Grab() { Gesture(State.Grab); }

    void Gesture(State gesture)
    {
        state = gesture;
        gestureEnd = Time.time + GestureTime;
    }
}
