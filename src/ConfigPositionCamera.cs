/*
 * Sets this object's local rotation to 90 degrees about Y on the first Update, then leaves it
 * alone.
 */
using UnityEngine;
using VRStandardAssets.Utils;
using DFTGames.Localization;
using TMPro;

public class ConfigPositionCamera : MonoBehaviour
{
    bool wasRotated;
    private void Update()
    {

        if (!wasRotated)
        {
            transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
            wasRotated = true;
        }
    }
}
