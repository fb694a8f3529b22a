// Stand-in for UnityEngine.Canvas: the root of a UI; it keeps the camera it is drawn for.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }
}
