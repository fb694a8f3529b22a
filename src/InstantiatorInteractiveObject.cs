using UnityEngine;

/// <summary>
/// Interactive object (a powerup terminal) that, when the player activates it, puts out the object
/// it holds.
/// </summary>
public class InstantiatorInteractiveObject : InteractiveObject
{
    public GameObject ObjectToInstantiate;

    public override void Activate()
    {
        base.Activate();
        if (ObjectToInstantiate == null) return;
        Instantiate(ObjectToInstantiate, transform.position, transform.rotation);
        ObjectToInstantiate = null;
    }
}
