namespace SHSteam
{
    /// <summary>
    /// The Steam results the game registers handlers for.
    /// </summary>
    public enum SHSteamCallbackType
    {
        STATS_RECEIVED,
        STATS_STORED,
        ACHIEVEMENT_STORED
    }
}
