/// <summary>
/// How hard a chain holding the player pulls back: 0 slack, 1 holds the player at the chain's
/// reach, above 1 drags the player back. Set by whatever chains the player
/// (PlayerController.ChainControlled).
/// </summary>
public static class ChainForceMeter
{
    public static float Distance = 1f;
}
