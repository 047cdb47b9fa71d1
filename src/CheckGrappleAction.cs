/*
 * Decides each frame whether the excavator's grapple should stop, from how many of three fingers
 * report contact and how many distinct tagged objects they touch. CheckGrappleHand components on
 * the fingers set the touch flags and add or remove object names through AddObject and
 * RemoveObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheckGrappleAction : MonoBehaviour
{
    public bool isTouchGrapple1;
    public bool isTouchGrapple2;
    public bool isTouchGrapple3;

    public Excavator exScript;

    private int numberHandTouch;
    private int touch1, touch2, touch3, handTouchCount;
    private List<string> listObject;
    private List<string> listTouch;
    private int number;
    // Use this for initialization
    void Start()
    {
        // The public exScript field is overwritten here with the Excavator found on a parent.
        exScript = GetComponentInParent<Excavator>();
        listObject = new List<string>();
    }

    // Update is called once per frame
    void Update()
    {
        if (isTouchGrapple1)
        {
            touch1 = 1;
        }
        else
        {
            touch1 = 0;
        }
        if (isTouchGrapple2)
        {
            touch2 = 1;
        }
        else
        {
            touch2 = 0;
        }
        if (isTouchGrapple3)
        {
            touch3 = 1;
        }
        else
        {
            touch3 = 0;
        }

        handTouchCount = touch1 + touch2 + touch3;

        // With two or more objects touching, any two fingers in contact stop the grapple. With one
        // object, all three fingers must touch. With none, an existing stop is released only once
        // no finger touches.
        if (listObject.Count > 1)
        {
            if (handTouchCount > 1)
                exScript.ChangeGrappleStop(true);
            else
                exScript.ChangeGrappleStop(false);
        }
        else if (listObject.Count == 1)
        {
            if (handTouchCount == 3)
                exScript.ChangeGrappleStop(true);
            else
                exScript.ChangeGrappleStop(false);
        }
        else
        {
            if (handTouchCount == 0)
            {
                if (exScript.IsGrappleStop())
                    exScript.ChangeGrappleStop(false);
            }
        }

    }

    public void AddObject(string _objectName)
    {
        // Names serve as identity, so same-named objects count once, and one exit removes the name
        // even if another such object still touches.
        if (!CheckExitsIn(listObject, _objectName))
        {
            listObject.Add(_objectName);
        }
    }

    public void RemoveObject(string _objectName)
    {
        if (CheckExitsIn(listObject, _objectName))
        {
            listObject.Remove(_objectName);
        }
    }

    private bool CheckExitsIn(List<string> _list, string _value)
    {
        foreach (string value in _list)
        {
            if (_value == value)
                return true;
        }
        return false;
    }
}
