/*
 * Each LateUpdate, while isCanLookat is set, turns the object to face the opposite of its current
 * forward.
 */
using CustomUtils;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class InvertLookat : MonoBehaviour
{

	[HideInInspector]
	public bool isCanLookat = true;


	void LateUpdate()
	{
		

		if(isCanLookat)
			transform.forward = -transform.forward;
	}

}
