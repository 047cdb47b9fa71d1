/*
 * Slides this object down at 2 units per second, in its own local axes, until its world y drops
 * below minPosYArrow, then snaps it back to the position it had in Start.
 */
using UnityEngine;

public class ArrowMove : MonoBehaviour {

    public float minPosYArrow;
    private Vector3 startArrow;

    // Use this for initialization
    void Start () {
        startArrow = gameObject.transform.position;
	}
	
	// Update is called once per frame
	void Update () {
        AutoMoveArrow();
	}

    private void AutoMoveArrow()
    {
        // At 60 fps each frame moves it about 0.033 units.
        gameObject.transform.Translate(Vector3.down * Time.deltaTime * 2);

        if (gameObject.transform.position.y < minPosYArrow)
        {
            gameObject.transform.position = startArrow;
        }
    }
}
