/*
 * Flies the object forward at Speed units per second, starting from a random tilt of up to Noise
 * degrees per axis that LateUpdate eases back toward the original heading.
 */
using UnityEngine;

namespace MagicalFX
{
    [RequireComponent(typeof(Rigidbody))]
    public class FX_Mover : MonoBehaviour
    {
        public float Speed = 1;
        public Vector3 Noise = Vector3.zero;
        public float Damping = 0.3f;
        Quaternion direction;

        // Use this for initialization
        void Start()
        {
            direction = Quaternion.LookRotation(transform.forward * 1000);
            transform.Rotate(new Vector3(Random.Range(-Noise.x, Noise.x), Random.Range(-Noise.y, Noise.y), Random.Range(-Noise.z, Noise.z)));
        }

        void LateUpdate()
        {
            // Moves Damping of the way to the saved heading each frame.
            transform.rotation = Quaternion.Lerp(transform.rotation, direction, Damping);
            transform.position += transform.forward * Speed * Time.deltaTime;
        }
    }

}
