using UnityEngine;  

namespace CustomUtils
{
    //class use to check robot view
    public static class CameraUtils
    {
        /// <summary>
        /// True when the object's centre is in front of the camera, inside the screen, and the
        /// first thing a line from the camera hits.
        /// </summary>
        public static bool IsInView(Camera camera, GameObject toCheck)
        {

            Vector3 pointOnScreen = GetPointOnScreenOfObject(camera, toCheck); //this gives y and x. z is the depth


            //Is in front
            if (pointOnScreen.z < 0) { return false; }

            //is in screen
            if (pointOnScreen.x < 0 || pointOnScreen.x > Screen.width || pointOnScreen.y < 0 || pointOnScreen.y > Screen.height) { return false; }

            RaycastHit hit;

            // tool to check collison between camera and check point
            if (Physics.Linecast(camera.transform.position, GetCenterOfObject(toCheck), out hit))
            {
                // Compares by name, so a different object with the same name still counts as
                // visible; no hit at all also counts as visible.
                if (hit.transform.name != toCheck.name)
                {
                    return false;
                }
            }

            return true;
        }

        public static bool IsInView(Camera camera, GameObject toCheck, LayerMask layerMask)
        {

            Vector3 pointOnScreen = GetPointOnScreenOfObject(camera, toCheck); //this gives y and x. z is the depth


            //Is in front
            if (pointOnScreen.z < 0) { return false; }

            //is in screen
            if (pointOnScreen.x < 0 || pointOnScreen.x > Screen.width || pointOnScreen.y < 0 || pointOnScreen.y > Screen.height) { return false; }

            RaycastHit hit;

            // tool to check collison between camera and check point
            if (Physics.Linecast(camera.transform.position, GetCenterOfObject(toCheck), out hit, layerMask))
            {
                if (hit.transform.name != toCheck.name)
                {
                    return false;
                }
            }

            return true;
        }

        private static Vector3 GetPointOnScreenOfObject(Camera camera, GameObject toCheck)
        {
            // Uses the renderer bounds centre when a child renderer exists, else the transform
            // position.
            if (toCheck.GetComponentInChildren<Renderer>())
                return camera.WorldToScreenPoint(toCheck.GetComponentInChildren<Renderer>().bounds.center);
            else
                return camera.WorldToScreenPoint(toCheck.transform.position);
        }

        private static Vector3 GetCenterOfObject(GameObject toCheck)
        {
            if (toCheck.GetComponentInChildren<Renderer>())
                return toCheck.GetComponentInChildren<Renderer>().bounds.center;
            else
                return toCheck.transform.position;
        }
    }

}
