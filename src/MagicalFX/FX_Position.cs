/*
 * When Normal is set, Awake passes the object's current position to PlaceNormal, before any Start
 * runs.
 */
using UnityEngine;

namespace MagicalFX
{
    public class FX_Position : MonoBehaviour
    {
        public bool Normal;
        public SpawnMode Mode;
        public Vector3 Offset = new Vector3(0, 0.001f, 0);

        // Use this for initialization
        void Start()
        {

        }

        void Awake()
        {
            if (Normal)
                PlaceNormal(transform.position);

        }
        public void PlaceNormal(Vector3 position)
        {
        }

    }

}
