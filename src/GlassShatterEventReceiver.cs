using UnityEngine;

/// <summary>
/// A scene object that a pane of glass (BreakGlass, BreakGlassAfter) tells when it shatters.
/// </summary>
public abstract class GlassShatterEventReceiver : MonoBehaviour
{
    public abstract void receiveGlassShatterEvent();
}
