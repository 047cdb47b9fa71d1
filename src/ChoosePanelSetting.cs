using UnityEngine;
using System;

// script manage the behaviour of choose tutorial or not.
public class ChoosePanelSetting : MonoBehaviour
{
    // event will push in play script and check the click choosePanel
    public event Action OnOK;
    public event Action OnCancel;

    // for set active
    public void ShowChoosePanel(bool isShow)
    {
        if (isShow)
        {
            GUIManager.ShowGUI(GUIName.ChooseTutorial);
        }
        else
        {
            GUIManager.HideGUI(GUIName.ChooseTutorial);
        }
    }

    // call event click button boolean in editor, panel title 'message.ThereTutorial'
    public void ChooseOK()
    {
        // The null check keeps the click working when nobody has subscribed.
        if (OnOK != null)
        {
            OnOK();
        }

        // Panel hides after the handlers run, whether or not any are attached.
        GUIManager.HideGUI(GUIName.ChooseTutorial);
    }

    // call event click button boolean in editor
    public void ChooseCancel()
    {
        if (OnCancel != null)
        {
            OnCancel();
        }

        GUIManager.HideGUI(GUIName.ChooseTutorial);
    }

}
