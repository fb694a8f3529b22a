// Stand-ins for UnityEngine.LineRenderer and TrailRenderer: renderers whose only state the game touches is the shared one.
namespace UnityEngine
{
    public class LineRenderer : Renderer { }
    public class TrailRenderer : Renderer { }
}
