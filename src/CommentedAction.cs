/// <summary>
/// Player actions that CommentaryManager may comment on with a one-liner.
/// </summary>
public enum CommentedAction
{
    headshot,
    tripped,
    playerDied
}
