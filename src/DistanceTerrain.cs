/*
 * Measures the distance from an object to terrain along its own up axis. A ray of up to 10 units
 * toward local up is tried first, then one toward local down, and both hit only the Terrain layer.
 * With neither hit it returns 1000, e.g. for an object 12 units above the ground.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DistanceTerrain : MonoBehaviour {

	public static float CalculateDistanceTerrain(GameObject needCalculateObj){
		Ray myRay = new Ray(needCalculateObj.transform.position, needCalculateObj.transform.up);
		Ray myRayDown = new Ray(needCalculateObj.transform.position, -needCalculateObj.transform.up);

		RaycastHit myRaycastHit;

        if (Physics.Raycast(myRay, out myRaycastHit, 10f, LayerMask.GetMask(new string[] { "Terrain" })))
        {
            return Vector3.Distance(needCalculateObj.transform.position, myRaycastHit.point);
        }
        else if (Physics.Raycast(myRayDown, out myRaycastHit, 10f, LayerMask.GetMask(new string[] { "Terrain" })))
        {
            return Vector3.Distance(needCalculateObj.transform.position, myRaycastHit.point);
        }

		return 1000f;
	}
}
