// Where the player is between playing and the end of a level: dying and dead, fading out, or the level won.
public enum PlayerState
{
    None,
    Dying,
    Dead,
    FadeOut,
    LevelWin
}
