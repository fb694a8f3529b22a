// Stand-in for the namespace UnityEngine.Assertions.Must, which the game imports but calls nothing from.
namespace UnityEngine.Assertions.Must
{
    public static class MustExtensions { }
}
