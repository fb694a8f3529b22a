/// <summary>
/// The behaviour an enemy's initer or a flow gives it: which archetype subtree
/// BriraroAiController.SetAIArchetype builds.
/// </summary>
public enum AIArchetypeSelector
{
    Offensive,
    OffensiveBrawler,
    Defensive,
    Kamper,
    KamperBrawler,
    KamperOffensive,
    Idle
}
