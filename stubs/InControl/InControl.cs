// Stand-in for InControl (the plug-in is absent): the pads the host plugs in. Placeholder until the InControl stand-in lands.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
    public enum InputDeviceStyle { Unknown, PlayStation3, PlayStation4, XboxOne }

    public class InputDevice
    {
        public InputDeviceStyle DeviceStyle { get; internal set; }
    }

    public static class InputManager
    {
        static InputManager() { EngineLoop.OnReset += DetachAll; }

        public static List<InputDevice> Devices { get; } = new List<InputDevice>();

        /// <summary>Plugs in a pad of the given style (an InputDeviceStyle name).</summary>
        public static InputDevice AttachDevice(string style)
        {
            var device = new InputDevice { DeviceStyle = (InputDeviceStyle)Enum.Parse(typeof(InputDeviceStyle), style, true) };
            Devices.Add(device);
            return device;
        }

        public static void DetachAll() { Devices.Clear(); }
    }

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

    public class InControlManager : SingletonMonoBehavior<InControlManager> { }
}
