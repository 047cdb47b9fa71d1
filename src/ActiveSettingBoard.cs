/*
 * Setting board panel whose GUIManager name comes from the inspector field; showing or hiding it
 * also shows or hides the LargeBoardControl instance, and Init does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

//manager all of object in setting board
public class ActiveSettingBoard : GUIControl
{
    public GUIName nameGUI;

    public override GUIName NameGUI
    {
        get
        {
            return nameGUI;
        }
    }

    public override void Init()
    {

    }

    public override void OnShow()
    {
        base.OnShow();

        LargeBoardControl.Instance.OnShow();
    }

    public override void OnHide()
    {
        base.OnHide();

        LargeBoardControl.Instance.OnHide();
    }
}
