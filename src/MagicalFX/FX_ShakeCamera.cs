/*
 * Triggers one camera shake of Power when the object starts, if a camera is registered.
 */
using UnityEngine;

namespace MagicalFX
{
    public class FX_ShakeCamera : MonoBehaviour
    {
        public Vector3 Power = Vector3.up;

        // Use this for initialization
        void Start()
        {
            CameraEffect.Shake(Power);
        }
    }

}
