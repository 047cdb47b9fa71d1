/*
 * Keeps isTriggerTerrain true while this trigger overlaps a collider tagged Terrain; enter and
 * stay set it, and any Terrain exit clears it even if another still overlaps.
 */
using UnityEngine;

public class CheckTriggerWithTerrain : MonoBehaviour {
	public bool isTriggerTerrain;

	void OnTriggerEnter(Collider other) {
		if (other.gameObject.CompareTag("Terrain") && !isTriggerTerrain) {
			isTriggerTerrain = true;
		}
	}
	void OnTriggerStay(Collider other) {
		if (other.gameObject.CompareTag("Terrain") && !isTriggerTerrain) {
			isTriggerTerrain = true;
		}
	}
	void OnTriggerExit(Collider other) {
		if (other.gameObject.CompareTag("Terrain") && isTriggerTerrain) {
			isTriggerTerrain = false;
		}
	}
}
