// Where the player stands in a level: playing, dying (the death camera runs), dead, won, or fading out.
public enum PlayerState
{
    None,
    Dying,
    Dead,
    LevelWin,
    FadeOut
}
