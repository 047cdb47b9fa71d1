// Stand-in for the VR Samples' VRInput (VRStandardAssets; the package is absent): the fire input's press and release.
using System;
using UnityEngine;

namespace VRStandardAssets.Utils
{
    /// <summary>Raises OnDown when the fire input (button "Fire1", or the left mouse button that a screen tap gives) is pressed, OnUp when it is released.</summary>
    public class VRInput : MonoBehaviour
    {
        public event Action OnDown;
        public event Action OnUp;
        bool held;

        private void Update()
        {
            bool pressed = Input.GetButton("Fire1") || Input.GetMouseButton(0);
            if (pressed == held) return;
            held = pressed;
            if (pressed) OnDown?.Invoke();
            else OnUp?.Invoke();
        }
    }
}
