// Stand-in for UnityEngine.Resources (Unity is absent): assets come from a registry, or from the scene's root object named "Resources".
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();

        static Resources() { EngineLoop.OnReset += () => registry.Clear(); }

        /// <summary>Makes asset loadable at path (as a file Assets/…/Resources/path would be).</summary>
        public static void Register(string path, Object asset) { registry[path] = asset; }

        // A registered asset, else the object at path under a root GameObject named "Resources" (a scene keeps that root
        // inactive, so its templates neither run nor are found, while their copies are active). Null when there is none.
        public static Object Load(string path)
        {
            if (registry.TryGetValue(path, out Object asset) && asset != null) return asset;
            foreach (GameObject g in GameObject.all.ToArray())
            {
                if (g.destroyed || g.name != "Resources" || g.transform.parent != null) continue;
                Transform t = g.transform.Find(path);
                if (t != null) return t.gameObject;
            }
            return null;
        }
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object o = Load(path);
            if (o == null || systemTypeInstance.IsInstanceOfType(o)) return o;
            return o is GameObject g && typeof(Component).IsAssignableFrom(systemTypeInstance) ? g.GetComponent(systemTypeInstance) : null;
        }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
    }
}
