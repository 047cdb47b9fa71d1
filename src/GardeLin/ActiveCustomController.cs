/*
 * Relays canvas button clicks to the CustomControllerSetting and CommandButtonControl found on
 * parent objects, turning the string IDs sent by the buttons into ControllerID, PatternLayerID or
 * CommandID values with CustomSystem.ParseEnum.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using CustomUtils;

namespace GardeLin
{
    //this function use to link with button object in canvas active
    public class ActiveCustomController : MonoBehaviour
    {
        // script needed
        private CustomControllerSetting customControllerScript;
        private CommandButtonControl commandControlScript;

        // button selected from canvas button
        private GameObject selectedButton;

        private void Awake()
        {
            customControllerScript = GetComponentInParent<CustomControllerSetting>();
            commandControlScript = GetComponentInParent<CommandButtonControl>();
            // Until SetButton is called, this object itself is the button whose controller or
            // pattern gets changed.
            selectedButton = gameObject;
        }

        /// <summary>
        /// Call this before SetCustomController or SetCustomPattern to target a different button.
        /// </summary>
        public void SetButton(GameObject _button)
        {
            selectedButton = _button;
        }

        public void SetCustomController(string _controllerID)
        {
            customControllerScript.SetCustomController(selectedButton, CustomSystem.ParseEnum<ControllerID>(_controllerID));
        }

        public void SetCustomPattern(string _patternLayerID)
        {
            customControllerScript.SetCustomPattern(selectedButton, CustomSystem.ParseEnum<PatternLayerID>(_patternLayerID));
        }

        public void SelectCommand(string _commandID)
        {
            commandControlScript.SelectCommand(CustomSystem.ParseEnum<CommandID>(_commandID));
        }

    }

}
