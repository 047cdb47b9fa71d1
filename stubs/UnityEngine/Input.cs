// Stand-in for UnityEngine.Input (Unity is absent): keys, buttons, axes, mouse and touches, all set by the host or a test.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly Dictionary<KeyCode, int> downFrame = new Dictionary<KeyCode, int>();
        static readonly Dictionary<KeyCode, int> upFrame = new Dictionary<KeyCode, int>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly Dictionary<string, int> buttons = new Dictionary<string, int>();
        static readonly List<Touch> touches = new List<Touch>();

        static Input() { EngineLoop.OnReset += Clear; }

        // ---- set by the host or a test; a press counts as "down" in the next frame run ----
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) { if (held.Add(key)) downFrame[key] = Time.frameCount + 1; }
            else if (held.Remove(key)) upFrame[key] = Time.frameCount + 1;
        }
        /// <summary>Joystick button N of the first pad: JoystickButtonN and Joystick1ButtonN.</summary>
        public static void SetJoystickButton(int n, bool down)
        {
            SetKey((KeyCode)((int)KeyCode.JoystickButton0 + n), down);
            SetKey((KeyCode)((int)KeyCode.Joystick1Button0 + n), down);
        }
        public static void SetAxis(string name, float value) { axes[name] = value; }
        public static void SetButton(string name, bool down) { if (!down) buttons.Remove(name); else if (!buttons.ContainsKey(name)) buttons[name] = Time.frameCount + 1; }
        public static void SetTouches(params Touch[] list) { touches.Clear(); touches.AddRange(list); }
        public static void Clear() { held.Clear(); downFrame.Clear(); upFrame.Clear(); axes.Clear(); buttons.Clear(); touches.Clear(); mousePosition = Vector3.zero; }

        // ---- read by the game ----
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return downFrame.TryGetValue(key, out int f) && f == Time.frameCount; }
        public static bool GetKeyUp(KeyCode key) { return upFrame.TryGetValue(key, out int f) && f == Time.frameCount; }
        public static bool GetKey(string name) { return GetKey(Parse(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(Parse(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(Parse(name)); }
        /// <summary>
        /// Enum.Parse reads a digit name such as "1" as the numeric value 1 rather than Alpha1,
        /// which is how Unity reads it, and it throws on any Unity key name that does not match a
        /// KeyCode member once spaces are removed.
        /// </summary>
        static KeyCode Parse(string name)
        {
            name = name.Replace(" ", "");
            if (name.Length == 1 && char.IsLetter(name[0])) name = name.ToUpperInvariant();
            return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        }
        /// <summary>
        /// An axis that was never set gives 0 in this stub, unlike Unity, which throws for an axis
        /// that is not set up in the input settings.
        /// </summary>
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
        /// <summary>
        /// A button name that was never set gives false here, while Unity throws for a button that
        /// is not set up in the input settings.
        /// </summary>
        public static bool GetButton(string buttonName) { return buttons.ContainsKey(buttonName); }
        public static bool GetButtonDown(string buttonName) { return buttons.TryGetValue(buttonName, out int f) && f == Time.frameCount; }
        public static bool GetMouseButton(int button) { return GetKey((KeyCode)((int)KeyCode.Mouse0 + button)); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown((KeyCode)((int)KeyCode.Mouse0 + button)); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp((KeyCode)((int)KeyCode.Mouse0 + button)); }
        public static Vector3 mousePosition { get; set; }
        public static bool anyKey { get { return held.Count > 0; } }
        public static bool anyKeyDown { get { foreach (int f in downFrame.Values) if (f == Time.frameCount) return true; return false; } }
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static Touch[] GetTouches() { return touches.ToArray(); }
        /// <summary>
        /// This stub always returns an empty array, while Unity lists the connected controllers.
        /// </summary>
        public static string[] GetJoystickNames() { return new string[0]; }
    }
}
