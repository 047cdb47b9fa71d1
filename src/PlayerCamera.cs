using UnityEngine;

public class PlayerCamera : MonoBehaviour {
    public Transform CameraTarget;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        // Only the position is copied each frame. Rotation is left to this object.
        gameObject.transform.position =  CameraTarget.position;
	}


}
