namespace SHSteam
{
    /// <summary>
    /// What a Steam callback reports to the game's handlers: the game it is for, the error if any,
    /// and for achievement notices the achievement and its progress (a max progress of 0 means it
    /// was unlocked).
    /// </summary>
    public class SHSteamCallbackData
    {
        public ulong gameID;
        public bool hasError;
        public string errorMessage;
        public SHSteamCallbackErrorType errorType;
        public string achievementName;
        public uint achievementCurrentProgress;
        public uint achievementMaxProgress;
    }
}
