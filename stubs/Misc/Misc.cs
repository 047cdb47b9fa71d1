// Stand-in for small absent plug-ins (Unity Logs Viewer's Reporter, Oculus spatializer's ONSPPropagation) and empty imported namespaces.
using System.Collections.Generic;
using UnityEngine;

/// <summary>The in-game log viewer: keeps every log line; OnGUIDraw is its drawing pass (nothing is drawn here).</summary>
public class Reporter : MonoBehaviour
{
    public bool show;
    public readonly List<string> logs = new List<string>();
    public int drawCount { get; private set; }

    void OnEnable() { Application.logMessageReceived += Keep; }
    void OnDisable() { Application.logMessageReceived -= Keep; }
    void Keep(string condition, string stackTrace, LogType type) { logs.Add(type + ": " + condition); }

    public void OnGUIDraw() { drawCount++; }
}

/// <summary>The spatializer's sound propagation settings.</summary>
public class ONSPPropagation
{
    public static class Interface
    {
        /// <summary>The propagation quality in use, 0–1.</summary>
        public static float PropagationQuality { get; private set; } = 1f;
        public static int SetPropagationQuality(float quality) { PropagationQuality = quality; return 0; }
    }
}

namespace Invector { internal static class NamespaceMarker { } }
namespace Ricimi { internal static class NamespaceMarker { } }
namespace MAVD.Interface { internal static class NamespaceMarker { } }
