/// <summary>
/// A source of a wanted time scale: TimeControl sets Time.timeScale from the largest one still
/// running.
/// </summary>
public interface ITimeShifter
{
    float CurrentTimeModifier { get; }
    bool IsTerminated { get; }
    void Terminate();
}
