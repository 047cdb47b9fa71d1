/*
 * Lets the player rebind the commands of the selected controller pattern held by the
 * ConfigControllerSetting singleton. SelectCommand makes a command current and highlights its row
 * if it can change. Update then polls joystick buttons and axes each frame and writes each new
 * input into that command's button type and key text, then asks the singleton to update the
 * pattern. UpdateCommandPanel redraws the rows from the pattern, DisplayDuplicateCommand marks
 * clashing commands red, and ResetDisplay clears the highlight of changeable rows. Rows are
 * matched to commands by commandID.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class CommandButtonControl : MonoBehaviour
{
    public List<CommandButtonComponent> listCommandComponent = new List<CommandButtonComponent>();
    /// <summary>
    /// Row highlighted by the last selection, kept so the next selection can clear its highlight.
    /// </summary>
    private CommandButtonComponent previousCommand;
    GameObject selectedCommandObj;
    /// <summary>
    /// Input seen in the current frame, or null if none; previousKeycode holds the last input
    /// written, so a held input is written only once.
    /// </summary>
    string keycodePressed;
    string previousKeycode;
    ControllerButtonType buttonTypePressed;
    /// <summary>
    /// Row colors: gray backgrounds for fixed commands, blue text for changeable rows, red
    /// backgrounds for duplicates.
    /// </summary>
    Color grayColor = new Color(0.45f, 0.45f, 0.45f);
    Color blueColor = new Color(0.000f, 0.5529412f, 1f);
    Color redColor = new Color(0.7f, 0.4f, 0.4f);
    List<string> DuplicateInputAxis = new List<string>();


    void Start()
    {

    }

    public void SelectCommand(CommandID _commandID)
    {

        // If several commands share the id, the last one wins; if none match, selectedCommand
        // keeps its former value.
        foreach (Command command in Singleton<ConfigControllerSetting>.Instance.selectedPattern.listCommand)
        {
            if (command.commandID == _commandID)
            {
                Singleton<ConfigControllerSetting>.Instance.selectedCommand = command;
            }
        }

        // The old highlight is cleared by making its background transparent, unless the row is
        // red, so a duplicate mark survives a change of selection.
        if (previousCommand.CommandObj && previousCommand.commandID != _commandID)
        {
            Image prevCommandImg = previousCommand.CommandObj.GetComponent<Image>();
            if (prevCommandImg.color != redColor)
                prevCommandImg.color = SetAlphaColor(prevCommandImg.color, 0);
        }

        // For fixed commands selectedCommandObj is not updated, and the canChange check in Update
        // keeps them from being rebound.
        if (Singleton<ConfigControllerSetting>.Instance.selectedCommand.canChange)
        {
            // A newly selected command takes the next input, even the one bound last.
            previousKeycode = null;
            foreach (CommandButtonComponent commandComponent in listCommandComponent)
            {
                if (commandComponent.commandID == _commandID)
                {
                    previousCommand = commandComponent;
                    selectedCommandObj = commandComponent.CommandObj;
                    // The selected look is an opaque white background with blue text.
                    SetDisplayCommand(commandComponent, Color.white, 1f, blueColor);
                }
            }
        }
    }

    public void UpdateCommandPanel()
    {
        // Clearing the stored row makes the next SelectCommand skip clearing a highlight that this
        // redraw already resets.
        previousCommand.CommandObj = null;
        foreach (CommandButtonComponent commandComponent in listCommandComponent)
        {
            foreach (Command command in Singleton<ConfigControllerSetting>.Instance.selectedPattern.listCommand)
            {
                if (commandComponent.commandID == command.commandID)
                {
                    DisplayCanChangeCommand(commandComponent, command);

                    // Shows the key text stored in the pattern; the true argument also finds text
                    // on inactive children.
                    TextMeshProUGUI txtKeyCode = commandComponent.CommandObj.transform.Find("KeyCode").GetComponentInChildren<TextMeshProUGUI>(true);
                    txtKeyCode.text = command.buttonKeyCode;
                }
            }
        }
    }

    public void DisplayDuplicateCommand(List<Command> listDuplicateCommand)
    {
        if (listDuplicateCommand.Count > 0)
        {
            foreach (CommandButtonComponent commandComponent in listCommandComponent)
            {
                foreach (Command duplicateCommand in listDuplicateCommand)
                {
                    if (commandComponent.commandID == duplicateCommand.commandID)
                    {
                        // Duplicates get an opaque red background with white text, which
                        // SelectCommand leaves in place.
                        SetDisplayCommand(commandComponent, redColor, 1f, Color.white);
                    }

                }
            }
        }

    }

    public void ResetDisplay()
    {
        foreach (CommandButtonComponent commandComponent in listCommandComponent)
        {
            foreach (Command command in Singleton<ConfigControllerSetting>.Instance.selectedPattern.listCommand)
            {
                // Only changeable rows are reset, to a transparent background with blue text; gray
                // fixed rows keep their look.
                if (commandComponent.commandID == command.commandID && command.canChange)
                {
                    SetDisplayCommand(commandComponent, Color.white, 0f, blueColor);
                }
            }
        }
    }


    /// <summary>
    /// Fixed commands are shown opaque gray with white text; changeable ones get the same look as
    /// after ResetDisplay.
    /// </summary>
    private void DisplayCanChangeCommand(CommandButtonComponent _commandComponent, Command command)
    {
        if (!command.canChange)
        {
            SetDisplayCommand(_commandComponent, grayColor, 1f, Color.white);
        }
        else
        {
            SetDisplayCommand(_commandComponent, Color.white, 0f, blueColor);
        }
    }

    /// <summary>
    /// Sets the background color, then overrides its alpha, then colors every text under the row.
    /// </summary>
    private void SetDisplayCommand(CommandButtonComponent commmandComponent, Color imgColor, float imgAlpha, Color txtColor)
    {
        Image commandBG = commmandComponent.CommandObj.GetComponent<Image>();
        commandBG.color = imgColor;
        commandBG.color = SetAlphaColor(commandBG.color, imgAlpha);

        TextMeshProUGUI[] textArr = commmandComponent.CommandObj.GetComponentsInChildren<TextMeshProUGUI>();
        foreach (TextMeshProUGUI txt in textArr)
            txt.color = txtColor;
    }

    private Color SetAlphaColor(Color color, float alpha)
    {
        Color newColor = color;
        newColor.a = alpha;
        return newColor;
    }

    void Update()
    {
        // Input is taken only while a row is selected and the selected command can change.
        if (selectedCommandObj && Singleton<ConfigControllerSetting>.Instance.selectedCommand.canChange)
        {
            GetKeyCodePressed();
            // Writes only when the input differs from the last one written, so holding a button
            // does not repeat the update every frame; a frame with no input gives null and is
            // skipped, so releasing does not clear the binding.
            if (previousKeycode != keycodePressed && keycodePressed != null)
            {
                TextMeshProUGUI txtKeyCode = selectedCommandObj.transform.Find("KeyCode").GetComponentInChildren<TextMeshProUGUI>();
                txtKeyCode.text = keycodePressed;
                previousKeycode = keycodePressed;

                Singleton<ConfigControllerSetting>.Instance.selectedCommand.buttonType = buttonTypePressed;
                Singleton<ConfigControllerSetting>.Instance.selectedCommand.buttonKeyCode = keycodePressed;

                // The key text and button type are set before this call so the pattern update sees
                // the new binding.
                Singleton<ConfigControllerSetting>.Instance.UpdatePatternConfig();
            }
        }
    }


    /// <summary>
    /// The checks run in order and each hit overwrites the one before, so with several inputs held
    /// the highest-numbered button wins, and any moving axis wins over all buttons. Example: with
    /// button 2 and Axis 5 held, the result is "Axis 5 positive" or "Axis 5 negative".
    /// </summary>
    private void GetKeyCodePressed()
    {
        // Reset each frame so that a frame with no input yields null.
        keycodePressed = null;

        if (Input.GetKey(KeyCode.JoystickButton0))
        {
            keycodePressed = "Button 0 Pressed";
            buttonTypePressed = ControllerButtonType.Button;
        }
        if (Input.GetKey(KeyCode.JoystickButton1))
        {
            keycodePressed = "Button 1 Pressed";
            buttonTypePressed = ControllerButtonType.Button;
        }
        if (Input.GetKey(KeyCode.JoystickButton2))
        {
            keycodePressed = "Button 2 Pressed";
            buttonTypePressed = ControllerButtonType.Button;
        }
        if (Input.GetKey(KeyCode.JoystickButton3))
        {
            keycodePressed = "Button 3 Pressed";
            buttonTypePressed = ControllerButtonType.Button;
        }
        if (Input.GetKey(KeyCode.JoystickButton4))
        {
            keycodePressed = "Button 4 Pressed";
            buttonTypePressed = ControllerButtonType.Button;
        }
        if (Input.GetKey(KeyCode.JoystickButton5))
        {
            keycodePressed = "Button 5 Pressed";
            buttonTypePressed = ControllerButtonType.Button;
        }
        if (Input.GetKey(KeyCode.JoystickButton6))
        {
            keycodePressed = "Button 6 Pressed";
            buttonTypePressed = ControllerButtonType.Button;
        }
        if (Input.GetKey(KeyCode.JoystickButton7))
        {
            keycodePressed = "Button 7 Pressed";
            buttonTypePressed = ControllerButtonType.Button;
        }
        if (Input.GetKey(KeyCode.JoystickButton8))
        {
            keycodePressed = "Button 8 Pressed";
            buttonTypePressed = ControllerButtonType.Button;
        }
        if (Input.GetKey(KeyCode.JoystickButton9))
        {
            keycodePressed = "Button 9 Pressed";
            buttonTypePressed = ControllerButtonType.Button;
        }
        if (Input.GetKey(KeyCode.JoystickButton10))
        {
            keycodePressed = "Button 10 Pressed";
            buttonTypePressed = ControllerButtonType.Button;
        }
        if (Input.GetKey(KeyCode.JoystickButton11))
        {
            keycodePressed = "Button 11 Pressed";
            buttonTypePressed = ControllerButtonType.Button;
        }
        if (Input.GetKey(KeyCode.JoystickButton12))
        {
            keycodePressed = "Button 12 Pressed";
            buttonTypePressed = ControllerButtonType.Button;
        }
        if (Input.GetKey(KeyCode.JoystickButton13))
        {
            keycodePressed = "Button 13 Pressed";
            buttonTypePressed = ControllerButtonType.Button;
        }
        if (Input.GetKey(KeyCode.JoystickButton14))
        {
            keycodePressed = "Button 14 Pressed";
            buttonTypePressed = ControllerButtonType.Button;
        }
        if (Input.GetKey(KeyCode.JoystickButton15))
        {
            keycodePressed = "Button 15 Pressed";
            buttonTypePressed = ControllerButtonType.Button;
        }
        if (Input.GetKey(KeyCode.JoystickButton16))
        {
            keycodePressed = "Button 16 Pressed";
            buttonTypePressed = ControllerButtonType.Button;
        }
        if (Input.GetKey(KeyCode.JoystickButton17))
        {
            keycodePressed = "Button 17 Pressed";
            buttonTypePressed = ControllerButtonType.Button;
        }
        if (Input.GetKey(KeyCode.JoystickButton18))
        {
            keycodePressed = "Button 18 Pressed";
            buttonTypePressed = ControllerButtonType.Button;
        }
        if (Input.GetKey(KeyCode.JoystickButton19))
        {
            keycodePressed = "Button 19 Pressed";
            buttonTypePressed = ControllerButtonType.Button;
        }

        // Axes "Axis 1" to "Axis 28" are read by name from the input settings.
        for (int i = 1; i <= 28; i++)
        {
            SetKeyCodeAxis("Axis " + i);
        }
    }

    private void SetKeyCodeAxis(string _axis)
    {
        // Axes returned by ConfigInputDevices.GetDuplicateAxis are ignored; a value above zero
        // binds the positive direction and a value below zero binds the negative one.
        if (Input.GetAxis(_axis) != 0 && !ConfigInputDevices.GetDuplicateAxis().Contains(_axis))
        {
            if (Input.GetAxis(_axis) > 0)
            {
                buttonTypePressed = ControllerButtonType.AxisPositive;
                keycodePressed = _axis + " positive";
            }
            else if (Input.GetAxis(_axis) < 0)
            {
                keycodePressed = _axis + " negative";
                buttonTypePressed = ControllerButtonType.AxisNegative;
            }
        }

    }
}
