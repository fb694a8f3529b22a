/// <summary>
/// One achievement on the platform: its completion as last read, and whether a report changed it
/// since.
/// </summary>
public abstract class SystemAchievement
{
    public readonly string key;
    public bool isCompleted;
    /// <summary>
    /// Starts true, so a new achievement counts as changed before any report.
    /// </summary>
    public bool stateChanged = true;

    protected SystemAchievement(string key)
    {
        this.key = key;
    }

    /// <summary>
    /// Flags both this achievement and the manager-wide StatChanged, so one report is enough for
    /// the manager to notice a change.
    /// </summary>
    protected void Changed()
    {
        stateChanged = true;
        SystemAchievementManager.Instance.StatChanged = true;
    }

    /// <summary>
    /// In the base class the reports ignore their values and only mark a change; subclasses
    /// override them to count.
    /// </summary>
    public virtual void Report() { Changed(); }
    public virtual void Report(float newVal) { Changed(); }
    public virtual void Report(params string[] newVal) { Changed(); }

    public virtual void CheckIfCompleted()
    {
    }

    public virtual void MarkDone()
    {
        isCompleted = true;
        Changed();
    }

    public virtual string GetDescriptionBefore() { return key; }
    public virtual string GetDescriptionAfter() { return key; }

    /// <summary>
    /// The base ignores treshold and only marks a change.
    /// </summary>
    public virtual void FillAchievement(int treshold) { Changed(); }

    public virtual void CompleteAchievement()
    {
        isCompleted = true;
        Changed();
    }

    public virtual void ResetAchievement()
    {
        isCompleted = false;
        Changed();
    }
}
