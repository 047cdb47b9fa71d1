using UnityEngine;
using VRStandardAssets.Utils;
using DFTGames.Localization;
using TMPro;

public class ConfigPositionCamera : MonoBehaviour
{
    bool wasRound;
    private void Update()
    {

        if (!wasRound)
        {
            transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
            wasRound = true;
        }
    }
}
