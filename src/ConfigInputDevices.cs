/*
 * Queries InControl's attached devices. GetDuplicateAxis adds "Axis 3" and "Axis 4" once per
 * PlayStation 4 device, and GetTypeDevice reads the first device's style, so it needs at least one
 * device.
 */
using InControl;
using System.Collections.Generic;

public static class ConfigInputDevices
{
    public static List<string> GetDuplicateAxis()
    {
        List<string> duplicateAxis = new List<string>();
        foreach (var device in InputManager.Devices)
        {
            if (device.DeviceStyle == InputDeviceStyle.PlayStation4)
            {
                duplicateAxis.Add("Axis 3");
                duplicateAxis.Add("Axis 4");
            }
        }
        return duplicateAxis;
    }
    public static InputDeviceStyle GetTypeDevice()
    {
        return InputManager.Devices[0].DeviceStyle;
    }
}
