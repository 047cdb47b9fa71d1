/*
 * Rotates by Speed degrees per physics step, so the rate depends on the fixed timestep.
 */
using UnityEngine;

namespace MagicalFX
{
    public class FX_Rotation : MonoBehaviour
    {
        public Vector3 Speed = Vector3.up;

        // Use this for initialization
        void Start()
        {
        }

        void FixedUpdate()
        {
            transform.Rotate(Speed);
        }
    }

}
