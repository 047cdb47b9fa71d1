// Stand-in for the VR Samples' VRInput (VRStandardAssets; the package is absent): the fire input's hold and release.
using System;
using UnityEngine;

namespace VRStandardAssets.Utils
{
    /// <summary>Raises OnDown on each frame while the fire input (button "Fire1", or the left mouse button that a screen tap gives) is held, OnUp once when it is released.</summary>
    public class VRInput : MonoBehaviour
    {
        public event Action OnDown;
        public event Action OnUp;
        bool held;

        private void Update()
        {
            bool pressed = Input.GetButton("Fire1") || Input.GetMouseButton(0);
            if (pressed) OnDown?.Invoke();
            else if (held) OnUp?.Invoke();
            held = pressed;
        }
    }
}
