/*
 * Menu buttons that switch XR rendering on or off and then load build-index scene 1. Each click
 * starts the device-switch coroutine and begins the asynchronous scene load in the same call, so
 * both progress over the following frames. The VR path loads the cardboard device only if it is
 * not already loaded, comparing names without case. The 2D path swaps the device and then resets
 * the stereo cameras.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.XR;

public class ChoiceViewMode : MonoBehaviour
{
    public Text txt;

    public void ClickToSwitchVR()
    {
        StartCoroutine(SwitchToVR());
        SceneManager.LoadSceneAsync(1);
    }

    public void ClickToSwitch2D()
    {
        StartCoroutine(SwitchTo2D());
        SceneManager.LoadSceneAsync(1);
    }

    private IEnumerator SwitchToVR()
    {
        string desiredDevice = "cardboard"; 
        if (string.Compare(XRSettings.loadedDeviceName, desiredDevice, true) != 0)
        {
            XRSettings.LoadDeviceByName(desiredDevice);
            // LoadDeviceByName takes effect on the next frame, so the coroutine yields once before
            // enabling XR.
            yield return null;
        }
        XRSettings.enabled = true;
    }

    private IEnumerator SwitchTo2D()
    {
        XRSettings.LoadDeviceByName("");
        yield return null;
        ResetCameras();
    }

    private void ResetCameras()
    {
        for (int i = 0; i < Camera.allCameras.Length; i++)
        {
            Camera cam = Camera.allCameras[i];
            // Only enabled cameras that render to an eye get their local pose zeroed, so they
            // don't keep the last tracked head offset in 2D.
            if (cam.enabled && cam.stereoTargetEye != StereoTargetEyeMask.None)
            {
                cam.transform.localPosition = Vector3.zero;
                cam.transform.localRotation = Quaternion.identity;
            }
        }
    }
}
