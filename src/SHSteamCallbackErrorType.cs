namespace SHSteam
{
    /// <summary>
    /// How a Steam request failed.
    /// </summary>
    public enum SHSteamCallbackErrorType
    {
        NO_ERROR,
        INVALID_PARAMETER,
        FAIL
    }
}
