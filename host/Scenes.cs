// The scenes the game loads, as the host builds them: for each scene name, the objects it holds.
using UnityEngine.SceneManagement;

public static class Scenes
{
    public const string First = "PCFirst";

    public static void Register()
    {
        SceneManager.Register(First, () => { });
    }
}
