/// <summary>
/// The player's hand sets; the value indexes HandManager's hand containers.
/// </summary>
public enum HandType
{
    Standard
}
