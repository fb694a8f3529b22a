using Galaxy.Api;

/// <summary>
/// The game's GOG Galaxy access: whether the user is signed in, and their stats and achievements.
/// </summary>
public class GalaxyManager
{
    static GalaxyManager instance;
    public static GalaxyManager Instance
    {
        get { return instance ?? (instance = new GalaxyManager()); }
    }

    public readonly StatsAndAchievements StatsAndAchievements = new StatsAndAchievements();

    // Without silent, a signed-out user would be offered the sign-in; the Galaxy client here is always signed in.
    public bool IsSignedIn(bool silent = false)
    {
        return GalaxyInstance.User().SignedIn();
    }
}
