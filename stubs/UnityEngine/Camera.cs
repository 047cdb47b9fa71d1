// Stand-in for UnityEngine.Camera, Screen and RectTransformUtility (Unity is absent): a pinhole projection onto Screen.width × Screen.height.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum StereoTargetEyeMask { None = 0, Left = 1, Right = 2, Both = 3 }

    public static class Screen
    {
        static Screen() { EngineLoop.OnReset += () => { width = 1920; height = 1080; }; }
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public RenderTexture targetTexture { get; set; }
        public StereoTargetEyeMask stereoTargetEye { get; set; } = StereoTargetEyeMask.Both;
        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }

        /// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main { get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); } }
        /// <summary>The enabled cameras on active objects, by depth.</summary>
        public static Camera[] allCameras { get { return FindObjectsOfType<Camera>().OrderBy(c => c.depth).ToArray(); } }
        public static int allCamerasCount { get { return allCameras.Length; } }

        // Half extents of the view at distance 1 (perspective) or in world units (orthographic).
        float HalfHeight { get { return orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        /// <summary>x, y in 0..1 across the view, z the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float hh = HalfHeight, hw = hh * aspect;
            float scale = orthographic ? 1f : (p.z != 0f ? 1f / p.z : 0f);
            return new Vector3(0.5f + 0.5f * p.x * scale / hw, 0.5f + 0.5f * p.y * scale / hh, p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }
        public Ray ViewportPointToRay(Vector3 position)
        {
            float hh = HalfHeight, hw = hh * aspect;
            float x = (position.x * 2f - 1f) * hw, y = (position.y * 2f - 1f) * hh;
            Quaternion r = transform.rotation;
            if (orthographic) return new Ray(transform.position + r * new Vector3(x, y, nearClipPlane), r * Vector3.forward);
            return new Ray(transform.position, r * new Vector3(x, y, 1f));
        }
        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hh = HalfHeight, hw = hh * aspect, k = orthographic ? 1f : position.z;
            Vector3 local = new Vector3((position.x * 2f - 1f) * hw * k, (position.y * 2f - 1f) * hh * k, position.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>With no camera (or one made with new, which has no object) the world point's x and y are the screen point.</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null || cam.gameObject == null) return new Vector2(worldPoint.x, worldPoint.y);
            Vector3 s = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(s.x, s.y);
        }
    }
}
