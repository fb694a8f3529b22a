/// <summary>
/// The result of a polled step (level phases, behaviour-tree actions): still running, done, or
/// failed.
/// </summary>
public enum Status
{
    None,
    Running,
    Success,
    Failure,
    Error
}
