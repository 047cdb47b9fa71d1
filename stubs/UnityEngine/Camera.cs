// Stand-in for UnityEngine.Camera (Unity is absent): the scene's cameras; nothing is rendered.
namespace UnityEngine
{
    public enum StereoTargetEyeMask { None = 0, Left = 1, Right = 2, Both = 3 }

    public class Camera : Behaviour
    {
        public StereoTargetEyeMask stereoTargetEye { get; set; } = StereoTargetEyeMask.Both;
        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main { get { foreach (Camera c in allCameras) if (c.CompareTag("MainCamera")) return c; return null; } }
        /// <summary>The enabled cameras of active objects.</summary>
        public static Camera[] allCameras { get { return FindObjectsOfType<Camera>(); } }
    }
}
