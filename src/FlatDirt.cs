/*
 * Leaves dirt marks and soil effects where the tracked targets sit on the terrain. Every 20th
 * frame doFlat casts rays along each target's negative forward axis against the Terrain layer. If
 * the center, right and left targets all lie within maximumDistanceTerrain of the ground, and the
 * main target's hit point has moved over 0.5 units since the last mark, it spawns a dirt plane
 * there. It then plays the effects and remembers the point.
 */
using UnityEngine;

public class FlatDirt : MonoBehaviour {
	Vector3 up;
	public float maximumDistanceTerrain = 0.4f;
	public GameObject dirtPlane;
	Vector3 tmp;
	int count;
	public ParticleSystem effect;
	public GameObject MainTarget;
	public GameObject CenterTarget;
	public GameObject RightTarget;
	public GameObject LeftTarget;
	public GameObject ListEffectDropSoil;
	private int TimeUp = 20;
	int time;
	float effectTime;
	ParticleSystem effectDropSoil;
	private const float FAIL_RAYCAST_TERRAIN_VALUE = 1000f;
	RaycastHit hit;
	Vector3 lastFlatPoint;
	Vector3 point;
	Vector3 normalVec;
	// Use this for initialization
	void Start () {
		effectDropSoil = ListEffectDropSoil.GetComponent<ParticleSystem>();
		effect.Stop(true);
	}
	
	// Update is called once per frame
	void Update () {
		time++;
        // Example: frames 20, 40 and 60 run doFlat, so marks are placed at most once per 20
        // frames.
        if(time%TimeUp == 0) {
            doFlat();
        }
	}
	void doFlat() {
        point = GetHitPointTerrain(MainTarget);
		float fWheelHitDist = GetDisWithTerrain(CenterTarget);
		float rWheelHitDist = GetDisWithTerrain(RightTarget);
        float lWheelHitDist = GetDisWithTerrain(LeftTarget);

        // A missed ray gives 1000 from GetDisWithTerrain, which fails the 0.4 default, so a mark
        // needs all three hits; a miss by the main target instead yields Vector3.zero, the same
        // value lastFlatPoint starts with.
        if(fWheelHitDist < maximumDistanceTerrain && rWheelHitDist < maximumDistanceTerrain && lWheelHitDist < maximumDistanceTerrain && Vector3.Distance(point, lastFlatPoint) > 0.5f) {
            Vector3 centerPoint = GetHitPointTerrain(CenterTarget);
            Vector3 rWheelPoint = GetHitPointTerrain(RightTarget);
            Vector3 lWheelPoint = GetHitPointTerrain(LeftTarget);
            normalVec = Vector3.Cross((rWheelPoint - centerPoint), (lWheelPoint - centerPoint)).normalized;
            DrawFake(point);
			effect.Play(true);
			lastFlatPoint = point;
			EffectDropSoil();
        }
    }

	void EffectDropSoil() {
		// An inactive template plays its own particle system; an active one is cloned under this
		// object and the clone is played.
		if(!ListEffectDropSoil.activeInHierarchy) {
			effectDropSoil.Play();
		}
		else {
			GameObject effectInstance = Instantiate(ListEffectDropSoil, ListEffectDropSoil.transform.position, ListEffectDropSoil.transform.rotation, this.transform);
			effectInstance.GetComponent<ParticleSystem>().Play();
		}
	}

	/// <summary>
	/// Get Small Distance From Object To Terrain 
	/// </summary>
	/// <param name="_object"> object notice distance</param>
	float GetDisWithTerrain(GameObject _object) {
		
		Ray ray = new Ray(_object.transform.position, -_object.transform.forward);
		if (Physics.Raycast(ray, out hit, 10.0F, LayerMask.GetMask("Terrain"))) {
            return Vector3.Distance(_object.transform.position, hit.point);
        }
		else {
            return FAIL_RAYCAST_TERRAIN_VALUE;
        }
	}
	Vector3 GetHitPointTerrain(GameObject _object) {
		Ray ray = new Ray(_object.transform.position, -_object.transform.forward);
		if (Physics.Raycast(ray, out hit, 10.0F ,LayerMask.GetMask("Terrain"))) {
            return hit.point;
        }
		else {
            return Vector3.zero;
        }
	}
	bool IsRaycastTerrain(GameObject _object) {
		
		Ray ray = new Ray(_object.transform.position, -_object.transform.forward);
		if (Physics.Raycast(ray, out hit, 10.0F, LayerMask.GetMask("Terrain"))) {
            return true;
        }
		else {
            return false;
        }
	}

	void DrawFake(Vector3 _des) {
		GameObject dirtPlaneInstance = Instantiate(dirtPlane,_des,dirtPlane.transform.rotation);
		// Translate moves in the copy's local frame, lifting it 0.05 along its own up axis before
		// the fixed scale is set.
		dirtPlaneInstance.transform.Translate(0f,0.05f,0f);
		dirtPlaneInstance.transform.localScale = new Vector3(0.2f, 1.59f, 0.09f);
		dirtPlaneInstance.SetActive(true);	
	}
}
