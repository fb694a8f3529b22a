// The result of a polled step (level phases, behaviour-tree actions): still running, done, or failed.
public enum Status
{
    None,
    Running,
    Success,
    Failure,
    Error
}
