/// <summary>
/// The mind copy cut short when the hacker's mind is blown: the bar stops half way and turns red.
/// </summary>
public class APPmindcopyMindBlown : APPmindcopyprogress
{
    public APPmindcopyMindBlown() : base(true, 0.5f)
    {
    }
}
