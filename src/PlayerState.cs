/// <summary>
/// Where the player is between playing and the end of a level: dying and dead, fading out, or the
/// level won.
/// </summary>
public enum PlayerState
{
    None,
    Dying,
    Dead,
    FadeOut,
    LevelWin
}
