// Stand-in for UnityEngine.XR.XRSettings (Unity is absent): it keeps its values; a device asked for loads at the next frame.
namespace UnityEngine.XR
{
    public static class XRSettings
    {
        static string pending;

        static XRSettings()
        {
            EngineLoop.OnEngineUpdate += dt => LoadPending();
            EngineLoop.OnReset += () => { pending = null; loadedDeviceName = ""; enabled = false; };
        }

        public static bool enabled { get; set; }
        public static string loadedDeviceName { get; private set; } = "";
        /// <summary>Loads the device at the next frame; "" unloads it and turns XR off.</summary>
        public static void LoadDeviceByName(string deviceName) { pending = deviceName ?? ""; }

        static void LoadPending()
        {
            if (pending == null) return;
            loadedDeviceName = pending;
            pending = null;
            if (loadedDeviceName == "") enabled = false;
        }
    }
}
