// The Steam results the game registers handlers for.
namespace SHSteam
{
    public enum SHSteamCallbackType
    {
        STATS_RECEIVED,
        STATS_STORED,
        ACHIEVEMENT_STORED
    }
}
