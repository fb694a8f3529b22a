// Stand-in for UnityEngine.Camera: the view a camera has (field of view, clip planes, viewport rect, target) and the
// real projection math between world, viewport and screen; it draws nothing, Render only clears its target.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture { get; set; }
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
        /// <summary>
        /// UsePlayerSettings always resolves to Forward here, whatever the project's player
        /// settings hold; Unity takes the path from those settings.
        /// </summary>
        public RenderingPath actualRenderingPath { get { return renderingPath == RenderingPath.UsePlayerSettings ? RenderingPath.Forward : renderingPath; } }

        // The first enabled camera tagged MainCamera in an active object.
        public static Camera main { get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); } }
        internal static Camera[] allCameras { get { return Object.FindObjectsOfType<Camera>(); } }

        internal Rect pixelRect
        {
            get
            {
                float tw = targetTexture != null ? targetTexture.width : Screen.width, th = targetTexture != null ? targetTexture.height : Screen.height;
                Rect r = rect;
                float x0 = Mathf.Clamp01(r.xMin), y0 = Mathf.Clamp01(r.yMin), x1 = Mathf.Clamp01(r.xMax), y1 = Mathf.Clamp01(r.yMax);
                return new Rect(x0 * tw, y0 * th, (x1 - x0) * tw, (y1 - y0) * th);
            }
        }
        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }
        public float aspect { get { Rect p = pixelRect; return p.height > 0 ? p.width / p.height : 1f; } }

        // Viewport x, y in 0..1 across the camera's rect; z is the distance in front of the camera.
        internal Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float half = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            if (local.z == 0f) return new Vector3(0.5f, 0.5f, 0f);
            return new Vector3(0.5f + local.x / (local.z * half * aspect) * 0.5f, 0.5f + local.y / (local.z * half) * 0.5f, local.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            Rect p = pixelRect;
            return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z);
        }
        Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float half = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            var local = new Vector3((position.x * 2f - 1f) * half * aspect * position.z, (position.y * 2f - 1f) * half * position.z, position.z);
            return transform.position + transform.rotation * local;
        }
        // From the near clip plane through the viewport point, away from the camera.
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(origin, origin - transform.position);
        }

        internal bool Sees(Bounds b, int layer)
        {
            if ((cullingMask & (1 << layer)) == 0) return false;
            if (b.Contains(transform.position)) return true;
            Vector3 c = b.center, e = b.extents;
            for (int i = 0; i < 9; i++)
            {
                Vector3 p = i == 8 ? c : c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                Vector3 v = WorldToViewportPoint(p);
                if (v.z >= nearClipPlane && v.z <= farClipPlane && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f) return true;
            }
            return false;
        }

        // Nothing is drawn: the target is cleared to the background colour.
        public void Render()
        {
            // With no target texture nothing happens here, where Unity draws the scene to the
            // screen.
            targetTexture?.Fill(backgroundColor);
        }
        public bool RenderToCubemap(Cubemap cubemap)
        {
            // Faces only get the background colour and the result is always true; Unity renders
            // the scene into all six faces and returns false when it cannot.
            cubemap.Fill(backgroundColor);
            return true;
        }
    }

    public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2, DeferredShading = 3 }

    public sealed class Cubemap : Texture
    {
        /// <summary>
        /// Every cubemap here is fixed at 64 pixels square and cannot be built from outside, while
        /// Unity's constructors take the face size.
        /// </summary>
        Cubemap() { w = h = 64; }
    }
}
