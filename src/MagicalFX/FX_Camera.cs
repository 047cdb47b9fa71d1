/*
 * Shakes the camera about the spot it held at Start: CameraEffect keeps the last started
 * FX_Camera, its Shake forwards to it or does nothing when none exists, and Update decays the
 * stored offset while oscillating around that spot.
 */
using UnityEngine;

namespace MagicalFX
{
    public class FX_Camera : MonoBehaviour
    {
        Vector3 startPosition;
        Vector3 forcePower;

        // Use this for initialization
        void Start()
        {
            CameraEffect.CameraFX = this;
            startPosition = transform.position;
        }

        public void Shake(Vector3 power)
        {
            forcePower = -power;
        }

        // Update is called once per frame
        void Update()
        {
            // Keeps 1 - deltaTime*5 of the offset each frame, e.g. 90% at 0.02 s.
            forcePower = Vector3.Lerp(forcePower, Vector3.zero, Time.deltaTime * 5);
            transform.position = startPosition + new Vector3(Mathf.Cos(Time.time * 80) * forcePower.x, Mathf.Cos(Time.time * 80) * forcePower.y, Mathf.Cos(Time.time * 80) * forcePower.z);
        }
    }

    public static class CameraEffect
    {
        public static FX_Camera CameraFX;

        public static void Shake(Vector3 power)
        {
            if (CameraFX != null)
                CameraFX.Shake(power);
        }
    }

}
