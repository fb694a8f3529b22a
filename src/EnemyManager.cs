/// <summary>
/// The enemy bookkeeping that outlives a scene: LevelSetup drops it before each level load, so the
/// next level starts with none.
/// </summary>
public class EnemyManager
{
    static EnemyManager instance;

    public static void ResetInstance()
    {
        instance = null;
    }
}
