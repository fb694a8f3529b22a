/// <summary>
/// The last mind copy before the connection is left (the cyberspace's last server): the bar fills
/// to the end.
/// </summary>
public class APPmindcopyCopyBrainLeaveConnection : APPmindcopyprogress
{
    public APPmindcopyCopyBrainLeaveConnection() : base(false, 1f)
    {
    }
}
