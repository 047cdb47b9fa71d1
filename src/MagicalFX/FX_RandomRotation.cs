/*
 * On Start, turns the object once by a random angle within plus or minus Rotation degrees on each
 * local axis.
 */
using UnityEngine;

namespace MagicalFX
{
    public class FX_RandomRotation : MonoBehaviour
    {

        public Vector3 Rotation;

        // Use this for initialization
        void Start()
        {
            transform.Rotate(new Vector3(Random.Range(-Rotation.x, Rotation.x), Random.Range(-Rotation.y, Rotation.y), Random.Range(-Rotation.z, Rotation.z)));
        }

    }

}
