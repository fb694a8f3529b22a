// How a Steam request failed.
namespace SHSteam
{
    public enum SHSteamCallbackErrorType
    {
        NO_ERROR,
        INVALID_PARAMETER,
        FAIL
    }
}
