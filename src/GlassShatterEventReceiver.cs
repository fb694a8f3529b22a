using UnityEngine;

// A scene object that a pane of glass (BreakGlass, BreakGlassAfter) tells when it shatters.
public abstract class GlassShatterEventReceiver : MonoBehaviour
{
    public abstract void receiveGlassShatterEvent();
}
