/*
 * Moves the main camera to one of four preset viewpoints around the excavator and brings it back
 * to the front viewpoint when the machine is steered again. ChangeCameraLocation copies an anchor
 * object's position and rotation onto the camera and sets isGoOut. Every frame, Update calls
 * GotoCabin. While isGoOut is set, GotoCabin waits for a turn press on the Excavator or the R or Y
 * key, then restores the front view, clears the flag and sets the Excavator's CanGoing.
 */
using UnityEngine;

public class CameraLocationControl : MonoBehaviour
{
    public GameObject frontLocal, leftLocal, rightLocal, behindLocal;
    private Camera mainCamera;
    private Excavator exScript;
    public bool isGoOut;
    private void Awake()
    {
       mainCamera = Camera.main;
       // Awake needs an object named Yumbo with an Excavator component.
       exScript = GameObject.Find("Yumbo").GetComponent<Excavator>();
    }
    private void Update()
    {
        GotoCabin();
    }

    /// <summary>
    /// Any name other than the four listed leaves the camera where it is, but still sets isGoOut.
    /// </summary>
    public void ChangeCameraLocation(string locationName)
    {
        if (locationName == "Front")
        {
            mainCamera.transform.position = frontLocal.transform.position;
            mainCamera.transform.rotation = frontLocal.transform.rotation;
        }
        if (locationName == "Left")
        {
            mainCamera.transform.position = leftLocal.transform.position;
            mainCamera.transform.rotation = leftLocal.transform.rotation;
        }
        if (locationName == "Right")
        {
            mainCamera.transform.position = rightLocal.transform.position;
            mainCamera.transform.rotation = rightLocal.transform.rotation;
        }
        if (locationName == "Behind")
        {
            mainCamera.transform.position = behindLocal.transform.position;
            mainCamera.transform.rotation = behindLocal.transform.rotation;
        }
        isGoOut = true;
    }

    public void GotoCabin()
    {
        if (isGoOut)
        {
            if (exScript.isPressForRight || exScript.isPressForLeft || Input.GetKey(KeyCode.R) || Input.GetKey(KeyCode.Y))
            {
                ChangeCameraLocation("Front");
                isGoOut = false;
                ChangeCanGoing(true);
            }
        }
    }
    public void ChangeCanGoing(bool _canGoing)
    {
        exScript.CanGoing = _canGoing;
    }

    /// <summary>
    /// Deactivating this object also stops its Update, so GotoCabin no longer runs.
    /// </summary>
    public void CloseBox()
    {
        this.gameObject.SetActive(false);
    }
}
