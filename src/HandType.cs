// The player's hand sets; the value indexes HandManager's hand containers.
public enum HandType
{
    Standard
}
