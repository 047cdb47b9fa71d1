// Stand-in for the Joystick Pack's base class (the asset is absent): an on-screen stick driven by pointer events.
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>Base of the on-screen sticks: inputVector is the stick's offset, unit length at the rim.</summary>
public abstract class Joystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    [Range(0f, 2f)] public float handleLimit = 1f;
    public RectTransform background;
    public RectTransform handle;
    public Vector2 inputVector = Vector2.zero;

    public float Horizontal { get { return inputVector.x; } }
    public float Vertical { get { return inputVector.y; } }

    public virtual void OnPointerDown(PointerEventData eventData) { }
    public virtual void OnDrag(PointerEventData eventData) { }
    public virtual void OnPointerUp(PointerEventData eventData) { }

    /// <summary>Keeps the input inside the unit circle.</summary>
    protected void ClampJoystick()
    {
        if (inputVector.sqrMagnitude > 1f) inputVector = inputVector.normalized;
    }
}
