/*
 * Disables the main camera's touch-rotation script while this object is enabled and enables it
 * again when the object is disabled, so a full-screen panel blocks camera turning.
 */
using UnityEngine;
public class FullScreenConstraint : MonoBehaviour
{
    //========< Private Variable >========
    private Camera mainCam;
    private RotateCameraByTouchYOnly rotateCameraScript;
    //========< MonoFunc >================
    private void Awake()
    {
        mainCam = Camera.main;
        // The camera lookup happens in Awake, so it needs a main camera that exists by then; if
        // that camera has no rotation script, nothing is toggled.
        rotateCameraScript = mainCam.GetComponent<RotateCameraByTouchYOnly>();
    }
    private void OnEnable()
    {
        if (rotateCameraScript)
        {
            rotateCameraScript.enabled = false;
        }
    }
    private void OnDisable()
    {
        if (rotateCameraScript)
        {
            rotateCameraScript.enabled = true;
        }
    }
}
