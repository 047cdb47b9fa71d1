// Stand-in for the MagicalFX asset's spawner (the asset is absent): spawns Number copies of FX in a row.
using System.Collections;
using UnityEngine;

namespace MagicalFX
{
    public enum SpawnMode { Static, OnFloor }

    /// <summary>Spawns Number copies of FX, one each Frequency seconds, stepping Distance along Direction (local).</summary>
    public class FX_SpawnDirection : MonoBehaviour
    {
        public GameObject FX;
        public Vector3 Direction = Vector3.forward;
        public int Number = 10;
        public float Distance = 1f;
        public float Frequency = 0.1f;

        IEnumerator Start()
        {
            if (FX == null) yield break;
            Vector3 origin = transform.position;
            Vector3 step = transform.TransformDirection(Direction.normalized) * Distance;
            for (int i = 0; i < Number; i++)
            {
                Instantiate(FX, origin + step * i, FX.transform.rotation);
                if (Frequency > 0f) yield return new WaitForSeconds(Frequency);
            }
        }
    }
}
