using UnityEngine;

namespace MagicalFX
{
    [RequireComponent(typeof(Rigidbody))]
    public class FX_AddForceForward : MonoBehaviour
    {
        public float Force = 300;

        // Use this for initialization
        void Start()
        {
            // Force is added once in Start only, along the facing at spawn time.
            var body = GetComponent<Rigidbody>();
            if (body)
                body.AddForce(transform.forward * Force);
        }

        // Update is called once per frame
        void Update()
        {

        }

    }
}
