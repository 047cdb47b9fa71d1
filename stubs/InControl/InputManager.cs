// Stand-in for InControl (the plug-in is absent): the device list holds the pads the host plugged in.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace InControl
{
    public enum InputDeviceStyle
    {
        Unknown, Xbox360, XboxOne, PlayStation2, PlayStation3, PlayStation4, PlayStation5, NintendoSwitch, SteamController
    }

    public class InputDevice
    {
        public InputDevice(string name, InputDeviceStyle style) { Name = name; DeviceStyle = style; }
        public string Name { get; }
        public InputDeviceStyle DeviceStyle { get; }
        public override string ToString() { return Name + " (" + DeviceStyle + ")"; }
    }

    public static class InputManager
    {
        static readonly List<InputDevice> devices = new List<InputDevice>();

        static InputManager()
        {
            Devices = devices.AsReadOnly();
            EngineLoop.OnReset += () => { DetachAll(); IsSetup = false; };
        }

        /// <summary>The attached pads, in the order they were plugged in.</summary>
        public static ReadOnlyCollection<InputDevice> Devices { get; }
        public static bool IsSetup { get; internal set; }

        /// <summary>Plugs in a pad: a style name ("PlayStation4"), or a product name whose style is read from it.</summary>
        public static void AttachDevice(string styleOrName)
        {
            devices.Add(Enum.TryParse(styleOrName, true, out InputDeviceStyle style) && Enum.IsDefined(typeof(InputDeviceStyle), style)
                ? new InputDevice(style.ToString(), style)
                : new InputDevice(styleOrName, StyleOf(styleOrName)));
        }

        public static void DetachAll() { devices.Clear(); }

        static InputDeviceStyle StyleOf(string name)
        {
            string n = (name ?? "").ToLowerInvariant().Replace(" ", "");
            if (n.Contains("dualshock4") || n.Contains("playstation4") || n.Contains("ps4")) return InputDeviceStyle.PlayStation4;
            if (n.Contains("dualsense") || n.Contains("playstation5") || n.Contains("ps5")) return InputDeviceStyle.PlayStation5;
            if (n.Contains("playstation3") || n.Contains("ps3")) return InputDeviceStyle.PlayStation3;
            if (n.Contains("xboxone") || n.Contains("xboxseries")) return InputDeviceStyle.XboxOne;
            if (n.Contains("xbox360")) return InputDeviceStyle.Xbox360;
            if (n.Contains("switch")) return InputDeviceStyle.NintendoSwitch;
            return InputDeviceStyle.Unknown;
        }
    }

    /// <summary>One instance per type: the scene's own, else one made on first use.</summary>
    public class SingletonMonoBehavior<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null) instance = FindObjectOfType<T>() ?? new GameObject(typeof(T).Name).AddComponent<T>();
                return instance;
            }
        }
    }

    public class InControlManager : SingletonMonoBehavior<InControlManager>
    {
        /// <summary>Sets the input manager up; the device list is kept as the host left it.</summary>
        public void Init() { InputManager.IsSetup = true; }
    }
}
