/*
 * Ends the object after LifeTime seconds; without SpawnAfterDead Unity's timed Destroy does it,
 * otherwise Update polls the clock and spawns the replacement.
 */
using UnityEngine;

namespace MagicalFX
{
    public class FX_LifeTime : MonoBehaviour
    {

        public float LifeTime = 3f;
        public GameObject SpawnAfterDead;

        float startTime;

        // Use this for initialization
        void Start()
        {
            if (SpawnAfterDead == null)
                Destroy(gameObject, LifeTime);
            else
                startTime = Time.time;
        }

        // Update is called once per frame
        void Update()
        {
            if (SpawnAfterDead != null && Time.time > startTime + LifeTime)
            {
                // Destroy takes effect at frame end, so transform.position below is still valid.
                Destroy(gameObject);
                Instantiate(SpawnAfterDead, transform.position, SpawnAfterDead.transform.rotation);
            }
        }
    }

}
