/*
 * Data saved in the controller JSON file: a Command ties a command id to an input type, a key-code
 * string and a canChange flag, and a Pattern holds one layer id, its commands and an isActive
 * flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class Command
{
    public CommandID commandID;
    public ControllerButtonType buttonType;
    public string buttonKeyCode;
    public bool canChange;

    public Command(CommandID _commandID, ControllerButtonType _buttonType, string _buttonKeyCode, bool _canChange)
    {
        commandID = _commandID;
        buttonType = _buttonType;
        buttonKeyCode = _buttonKeyCode;
        canChange = _canChange;
    }
}

public class Pattern
{
    public PatternLayerID patternID;
    public List<Command> listCommand;
    public bool isActive;

    public Pattern()
    {
        listCommand = new List<Command>();
    }
}
