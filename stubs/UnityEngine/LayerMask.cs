// Stand-in for UnityEngine.LayerMask (Unity is absent): reads the layer table that a scene fills with SetLayer.
namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] names = new string[32];
        int m_Mask;

        static LayerMask()
        {
            Defaults();
            EngineLoop.OnReset += Defaults;
        }
        static void Defaults()
        {
            for (int i = 0; i < names.Length; i++) names[i] = "";
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
        }

        /// <summary>Names layer index, as the project's tag and layer settings do.</summary>
        public static void SetLayer(string name, int index)
        {
            if (index < 0 || index >= names.Length) { Debug.LogError("Layer index out of range: " + index); return; }
            for (int i = 0; i < names.Length; i++) if (names[i] == name) names[i] = "";
            names[index] = name ?? "";
        }

        public int value { get { return m_Mask; } set { m_Mask = value; } }
        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

        public static string LayerToName(int layer) { return layer >= 0 && layer < names.Length ? names[layer] : ""; }
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            return System.Array.IndexOf(names, layerName);
        }
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
