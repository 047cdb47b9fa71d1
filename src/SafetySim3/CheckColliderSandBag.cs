/*
 * Latches isCollisionSandBag once a collider tagged "Target" enters this trigger; nothing here
 * resets it, and Safety3Control reads it every frame.
 */
using UnityEngine;

namespace SafetySim3
{
    //check collision between shovel and sand bag
    public class CheckColliderSandBag : MonoBehaviour
    {
        public bool isCollisionSandBag;

        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.tag == "Target")
            {
                isCollisionSandBag = true;
            }
        }
    }

}
