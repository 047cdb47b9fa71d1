using UnityEngine;

namespace SafetySim4
{
    //this class use to check complete go straight
    public class GoStraight : NextStepCondition
    {
        //component needed
        private GameObject yumbo;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }

}
