// Draws the game's character screen in the terminal.
static class Terminal
{
    public static void Draw() { }
}
