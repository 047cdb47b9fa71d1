// Stand-in for UnityEngine.RectTransformUtility (Unity is absent): screen and canvas point conversions.
namespace UnityEngine
{
    /// <summary>Partial: WorldToScreenPoint(Camera, Vector3) is added beside Camera, using OverlayPoint when the camera is null or on no object.</summary>
    public static partial class RectTransformUtility
    {
        /// <summary>On an overlay canvas (no camera) a UI object's world position is its screen position in pixels.</summary>
        internal static Vector2 OverlayPoint(Vector3 worldPoint) { return new Vector2(worldPoint.x, worldPoint.y); }
    }
}
