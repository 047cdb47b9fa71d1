/*
 * Copies a target transform's position and rotation onto this object only when the flag turns from
 * false to true.
 */
using UnityEngine;


public class ChangeCenterGrapple : MonoBehaviour
{
	bool isSet;



	public ChangeCenterGrapple() {}



	public void changeCenterGrapple(bool change, Transform tran)
	{
		if(!isSet && change)
		{
			transform.position = tran.position;
			transform.rotation = tran.rotation;
		}

		isSet = change;
	}

}
