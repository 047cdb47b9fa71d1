/*
 * Feeds one fixed joystick into the excavator under this object's name. Press and release switch
 * the camera's touch rotation off and on and set isPointerUp. Every frame Update sends the name,
 * the input vector and that flag to the excavator.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(FixedJoystick))]
public class YumboJoystick : MonoBehaviour
{
    private GameObject Yumbo;
    private Excavator exScript;
    private FixedJoystick fixedJoystick;
    private RotateCameraByTouchYOnly cameraRotateScript;
    [HideInInspector]public bool a,d,s,w,i,l,k,j;
    private const float ANGLE_JOYSTICK = 60;
    /// <summary>
    /// Starts true: until the first touch the machine is told the stick is released.
    /// </summary>
    private bool isPointerUp = true;
    private string joystickName;
    private void Awake()
    {
        fixedJoystick = GetComponent<FixedJoystick>();
        cameraRotateScript = Camera.main.GetComponent<RotateCameraByTouchYOnly>();
    }

    private void OnEnable()
    {
        fixedJoystick.onDrag += OnDrag;
        fixedJoystick.onPointerDown += OnPointerDown;
        fixedJoystick.onPointerUp += OnPointerUp;
    }
    private void OnDisable()
    {
        fixedJoystick.onDrag -= OnDrag;
        fixedJoystick.onPointerDown -= OnPointerDown;
        fixedJoystick.onPointerUp -= OnPointerUp;
    }

    private void Start()
    {
        // The object name serves as the key that tells the excavator which stick is reporting.
        joystickName = gameObject.name;
        Yumbo = GameObject.Find("Yumbo");
        if (Yumbo)
        {
            exScript = Yumbo.GetComponent<Excavator>();
        }
    }
    private void Update()
    {
        // This needs a "Yumbo" with an Excavator found in Start. The values are sent every frame,
        // even while the stick is released.
        exScript.GetJoyStickValues(joystickName, fixedJoystick.inputVector, isPointerUp);
    }
    private void OnDrag()
    {
    }
    private void OnPointerDown()
    {
        // While the stick is held, camera rotation is turned off so that the same touch does not
        // also turn the view.
        cameraRotateScript.canRotateCamera = false;
        isPointerUp = false;
    }
    private void OnPointerUp()
    {
        cameraRotateScript.canRotateCamera = true;
        isPointerUp = true;
    }
}
