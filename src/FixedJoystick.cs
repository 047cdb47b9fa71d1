/*
 * Turns pointer input on a fixed on-screen stick into a direction vector and mirrors it on the
 * handle. The stick's screen centre is worked out once in Update, and OnDrag measures each pointer
 * position against it. OnPointerDown runs OnDrag at once so a tap also sets input, and OnPointerUp
 * resets both input and handle. Each handler raises its matching event first so listeners can
 * react.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class FixedJoystick : Joystick
{
    private Vector2 joystickPosition = Vector2.zero;
    private Camera cam = new Camera();
    private void Start()
    {
    }

    private void Update()
    {
        // The centre is only computed while it is still zero, so it is taken once and then kept.
        if (joystickPosition == Vector2.zero)
        {
            joystickPosition = RectTransformUtility.WorldToScreenPoint(cam, background.transform.position);
        }
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (onDrag != null)
        {
            onDrag();
        }
        Vector2 direction = eventData.position - joystickPosition;
        // The radius is half the background width. With a 200-wide background (radius 100), a
        // pointer 50 right gives (0.5, 0), while 150 right is beyond the radius and is normalized
        // to (1, 0).
        inputVector = (direction.magnitude > background.sizeDelta.x / 2f) ? direction.normalized : direction / (background.sizeDelta.x / 2f);
        ClampJoystick();
        // The handle is drawn at the input scaled back to pixels and then shrunk by handleLimit.
        handle.anchoredPosition = (inputVector * background.sizeDelta.x / 2f) * handleLimit;
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        if (onPointerDown != null)
        {
            onPointerDown();
        }
        OnDrag(eventData);
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        if (onPointerUp != null)
        {
            onPointerUp();
        }
        inputVector = Vector2.zero;
        handle.anchoredPosition = Vector2.zero;
    }

    public event Action onPointerDown;
    public event Action onPointerUp;
    public event Action onDrag;
}
