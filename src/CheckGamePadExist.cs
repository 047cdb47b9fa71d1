/*
 * Each frame, while InControl lists no devices, shows the gamepad alert dialog with its message;
 * otherwise it clears the alert text and hides the dialog.
 */
using UnityEngine;
using InControl;

public class CheckGamePadExist : MonoBehaviour
{
    void Update()
    {
        CheckConnectGamePad();
    }

    public void CheckConnectGamePad()
    {
        if (InputManager.Devices.Count < 1 )
        {
            TextManager.SetText(DynamicTextName.Alert, "message.alertGamePad");
            GUIManager.ShowGUI(GUIName.AlertDialog);
        }
        else
        {
            TextManager.SetText(DynamicTextName.Alert, "null");
            GUIManager.HideGUI(GUIName.AlertDialog);
        }
    }
}
