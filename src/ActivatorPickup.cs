/// <summary>
/// Interactive object that passes the player's activation to its object's OnActivate (terminals,
/// teleporters).
/// </summary>
public class ActivatorPickup : InteractiveObject
{
    public override void Activate()
    {
        SendMessage("OnActivate", null, UnityEngine.SendMessageOptions.DontRequireReceiver);
    }
}
