using System;
using UnityEngine;

/// <summary>
/// A command row of the controller settings. A struct, so an unset row reads as empty rather than
/// null.
/// </summary>
[Serializable]
public struct CommandButtonComponent
{
    public CommandID commandID;
    public GameObject CommandObj;
}
