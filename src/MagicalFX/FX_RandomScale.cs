using UnityEngine;

namespace MagicalFX
{
    public class FX_RandomScale : MonoBehaviour
    {

        public float ScaleMin = 0;
        public float ScaleMax = 1;

        // Use this for initialization
        void Start()
        {
            // Multiplies the existing scale; a ScaleMin of 0 can shrink it to nothing.
            transform.localScale *= Random.Range(ScaleMin, ScaleMax);
        }

        // Update is called once per frame
        void Update()
        {

        }
    }

}
