/*
 * Spawns one copy of Skill ahead of the object, Distance forward and Offset sideways, turned to
 * face the object's right.
 */
using UnityEngine;

namespace MagicalFX
{
    public class RaisingWall : MonoBehaviour
    {
        public GameObject Skill;

        public float Offset = -7;
        public float Distance = 2;

        // Use this for initialization
        void Start()
        {
            if (Skill != null)
            {
                var spawnD = Skill.GetComponent<FX_SpawnDirection>();
                if (spawnD)
                {
                    // Centres on the skill's Number: e.g. Number 5 gives 2.5, truncated to 2, so
                    // Offset is -2; without the component the set Offset is kept.
                    Offset = -(int)(spawnD.Number / 2f);
                }
            }
            Raising();
        }

        void Raising()
        {
            if (Skill != null)
            {
                var go = Instantiate(Skill, transform.position + transform.forward * Distance + transform.right * Offset, Skill.transform.rotation);
                go.transform.forward = transform.right;
            }


        }
    }


}
