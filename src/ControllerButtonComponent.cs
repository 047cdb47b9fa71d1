using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A controller or pattern tab of the controller settings: its button, what it selects, and the
/// panel image and label that show whether it is selected.
/// </summary>
[Serializable]
public class ControllerButtonComponent
{
    public GameObject button;
    public ControllerID controllerID;
    public PatternLayerID patternLayerID;
    public Image panelImage;
    public TextMeshProUGUI buttonText;
}
