// The scenes the game loads, as the host builds them: for each scene name, the objects it holds (built in code, as
// little as the game's code looks up). Each area registers its scenes in its own file.
public static partial class Scenes
{
    public const string First = "PCFirst";

    public static void Register()
    {
        RegisterBoot();
        RegisterStory();
        RegisterLevels();
        RegisterOther();
        RegisterAttract();
    }

    static partial void RegisterBoot();
    static partial void RegisterStory();
    static partial void RegisterLevels();
    static partial void RegisterOther();
}
