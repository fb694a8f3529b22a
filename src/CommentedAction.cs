// Player actions that CommentaryManager may comment on with a one-liner.
public enum CommentedAction
{
    headshot,
    tripped,
    playerDied
}
