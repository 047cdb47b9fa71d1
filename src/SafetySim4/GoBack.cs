using UnityEngine;

namespace SafetySim4
{
    //this class use to check complete go back
    public class GoBack : NextStepCondition
    {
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
