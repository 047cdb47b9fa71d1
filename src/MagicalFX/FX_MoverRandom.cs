/*
 * Moves the object forward at Speed units per second each physics step and adds a random offset of
 * up to Noise per axis, also scaled by the fixed step.
 */
using UnityEngine;

namespace MagicalFX
{
    public class FX_MoverRandom : MonoBehaviour
    {
        public float Speed = 1.0f;
        public Vector3 Noise = Vector3.zero;

        // Use this for initialization
        void Start()
        {
        }

        void FixedUpdate()
        {

            transform.position += transform.forward * Speed * Time.fixedDeltaTime;
            transform.position += new Vector3(Random.Range(-Noise.x, Noise.x), Random.Range(-Noise.y, Noise.y), Random.Range(-Noise.z, Noise.z)) * Time.fixedDeltaTime;

        }
    }

}
