/*
 * On its first Update, asks SHGUI.current to pop its queue after delay, then removes itself
 * instantly.
 */
using UnityEngine;

public class SHGUIqueuepop : SHGUIview
{
    public float delay = 0.0f;

    public SHGUIqueuepop(float delay = 0.0f)
    {
        this.delay = delay;
    }

    public override void Update()
    {
        base.Update();
        SHGUI.current.SetDelayedQueuePop(delay);
        KillInstant();
    }
}
