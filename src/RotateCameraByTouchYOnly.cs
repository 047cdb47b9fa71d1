using UnityEngine;

/// <summary>
/// Turns the camera about the world Y axis by a one-finger horizontal drag.
/// </summary>
public class RotateCameraByTouchYOnly : MonoBehaviour
{
    public float rotateSpeed = 0.2f;
    [HideInInspector]
    public bool canRotateCamera = true;

    void Update()
    {
        if (canRotateCamera && Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Moved)
        {
            transform.Rotate(0, Input.GetTouch(0).deltaPosition.x * rotateSpeed, 0, Space.World);
        }
    }
}
