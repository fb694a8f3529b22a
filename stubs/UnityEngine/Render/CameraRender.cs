// Stand-in for the engine's render step: after LateUpdate each enabled camera renders (nothing is drawn) and the
// behaviours beside it get OnPostRender, with the camera's target as the active render texture.
using System.Linq;

namespace UnityEngine
{
    public static partial class Engine
    {
        static partial void RenderCameras()
        {
            foreach (Camera camera in Camera.allCameras.OrderBy(c => c.depth))
            {
                RenderTexture screen = RenderTexture.active;
                RenderTexture.active = camera.targetTexture;
                foreach (MonoBehaviour b in camera.GetComponents<MonoBehaviour>())
                    if (b.started && b.enabled && !b.destroyed) Call(b, "OnPostRender");
                RenderTexture.active = screen;
            }
        }
    }
}
