/*
 * Drives the tagged player from the fixed joystick on the same object. Press and release events
 * set a flag, and every frame Update either passes the stick vector to the player's Move or calls
 * StopMove.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

[RequireComponent(typeof(FixedJoystick))]
public class HumanPlayerJoystick : MonoBehaviour
{
    [HideInInspector]public bool isPointerDown;
    //Cache
    private FixedJoystick fixedJoystick;
    private HumanPlayerControl playerScript;
    void Awake()
    {
        fixedJoystick = GetComponent<FixedJoystick>();
        // An object tagged "Player" with a HumanPlayerControl must already exist when Awake runs.
        playerScript = GameObject.FindWithTag("Player").GetComponent<HumanPlayerControl>();
    }
    private void OnEnable()
    {
        fixedJoystick.onPointerDown += OnPointerDown;
        fixedJoystick.onPointerUp += OnPointerUp;
    }
    private void OnDisable()
    {
        fixedJoystick.onPointerDown -= OnPointerDown;
        fixedJoystick.onPointerUp -= OnPointerUp;
    }
    /// <summary>
    /// Delay On Pointer Down
    /// </summary>
    private void OnPointerDown()
    {
        isPointerDown = true;
    }
    /// <summary>
    /// Delay On Pointer Up
    /// </summary>
    private void OnPointerUp()
    {
        isPointerDown = false;
    }
    private void Update()
    {
        // StopMove is called on every frame that the stick is not held, and not just once at
        // release.
        if (isPointerDown)
        {
            playerScript.Move(fixedJoystick.inputVector);
        }
        else
        {
            playerScript.StopMove();
        }
    }
}
