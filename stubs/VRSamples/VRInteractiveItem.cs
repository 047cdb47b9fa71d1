// Stand-in for the VR Samples' VRInteractiveItem (VRStandardAssets; the package is absent): an object the gaze rests on.
using System;
using UnityEngine;

namespace VRStandardAssets.Utils
{
    /// <summary>The gaze ray (the host) calls Over when it enters the object and Out when it leaves.</summary>
    public class VRInteractiveItem : MonoBehaviour
    {
        public event Action OnOver;
        public event Action OnOut;
        public bool IsOver { get; private set; }

        public void Over()
        {
            IsOver = true;
            OnOver?.Invoke();
        }

        public void Out()
        {
            IsOver = false;
            OnOut?.Invoke();
        }
    }
}
