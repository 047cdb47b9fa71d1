/*
 * Sends quality / 100 to ONSPPropagation every frame; 100 gives 1.0.
 */
using UnityEngine;

public class ONSPPropagationSettings : MonoBehaviour
{
    public float quality = 100f;
    private void Update()
    {
        ONSPPropagation.Interface.SetPropagationQuality(quality / 100.0f);
    }
}
