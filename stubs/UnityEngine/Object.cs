// Stand-in for UnityEngine.Object (Unity is absent): Unity's null rules, Instantiate, Destroy, DontDestroyOnLoad, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId = 1;
        readonly int instanceId = nextId++;
        internal bool destroyed;
        internal bool destroyPending;
        string objName = "";

        public virtual string name { get { return objName; } set { objName = value ?? ""; } }

        public int GetInstanceID() { return instanceId; }
        /// <summary>
        /// This stub gives the short type name, as in "Cube (GameObject)", while Unity gives the
        /// full one, as in "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
        public override int GetHashCode() { return instanceId; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (IsNull(a) && IsNull(b)) return true;
            return false;
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        // ---- Destroy ----
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0f) { EngineLoop.DestroyLater(obj, Time.time + t); return; }
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
            obj.destroyPending = true;
            EngineLoop.pendingDestroy.Add(obj);
        }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) EngineLoop.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            // For an object under a parent, this stub moves its whole root to the
            // DontDestroyOnLoad scene, while Unity applies DontDestroyOnLoad only to root
            // GameObjects and warns otherwise.
            go.transform.root.gameObject.sceneHandle = SceneManagement.Scene.DontDestroyOnLoadHandle;
        }

        // ---- Find ----
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) { list.Add(go); continue; }
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) list.Add(c);
            }
            return list.ToArray();
        }

        // ---- Instantiate ----
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, Vector3.zero, Quaternion.identity, true); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object { return (T)Clone(original, parent, instantiateInWorldSpace, Vector3.zero, Quaternion.identity, true); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, true, position, rotation, false); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, true, position, rotation, false); }
        public static Object Instantiate(Object original) { return Clone(original, null, false, Vector3.zero, Quaternion.identity, true); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, true, position, rotation, false); }

        static Object Clone(Object original, Transform parent, bool worldStays, Vector3 pos, Quaternion rot, bool keepPose)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // MemberwiseClone copies every field, non-serialized ones too, shares lists and
                // arrays with the original and keeps its instance ID, so the copy's GetInstanceID
                // equals the original's. Unity copies serialized data and gives the copy a new ID.
                Object copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>();
            GameObject clone = CloneTree(srcGo, map);
            clone.name = srcGo.name + "(Clone)";
            Transform t = clone.transform;
            if (keepPose)
            {
                if (parent != null && !worldStays) { t.SetParent(parent, false); }
                else { Vector3 p = srcGo.transform.position; Quaternion r = srcGo.transform.rotation; t.SetParent(parent, false); t.position = p; t.rotation = r; }
            }
            else { t.SetParent(parent, false); t.position = pos; t.rotation = rot; }
            foreach (var pair in map)
                if (pair.Value is Component c && !(c is Transform)) RemapFields(c, map);
            clone.activeSelfValue = srcGo.activeSelf;
            EngineLoop.RefreshActive(clone);
            return original is GameObject ? clone : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name);
            go.tag = src.tag; go.layer = src.layer; go.activeSelfValue = src.activeSelf;
            map[src] = go;
            Transform st = src.transform, t = go.transform;
            map[st] = t;
            t.CopyPose(st);
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component cc = c.CloneFor(go);
                map[c] = cc;
            }
            foreach (Transform child in st.children.ToArray())
            {
                GameObject cg = CloneTree(child.gameObject, map);
                cg.transform.SetParent(t, false);
            }
            return go;
        }

        static void RemapFields(Component c, Dictionary<object, object> map)
        {
            for (Type ty = c.GetType(); ty != null && ty != typeof(Object); ty = ty.BaseType)
            {
                foreach (FieldInfo f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.Name == "go" && ty == typeof(Component)) continue;
                    object v = f.GetValue(c);
                    object nv = Remap(v, map);
                    if (!ReferenceEquals(v, nv)) f.SetValue(c, nv);
                }
            }
        }

        internal static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object) return map.TryGetValue(v, out object m) ? m : v;
            if (v is Array arr && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
            {
                var copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType && typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0]))
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object o in list) copy.Add(Remap(o, map));
                return copy;
            }
            return v;
        }

        // Unity copies serialized fields only: public ones and [SerializeField] private ones.
        internal static void CopySerialized(object from, object to)
        {
            for (Type ty = from.GetType(); ty != null && ty != typeof(MonoBehaviour); ty = ty.BaseType)
            {
                foreach (FieldInfo f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    object v = f.GetValue(from);
                    if (v is IList l && !(v is Array) && v.GetType().IsGenericType) { var c = (IList)Activator.CreateInstance(v.GetType()); foreach (object o in l) c.Add(o); v = c; }
                    else if (v is Array a) v = a.Clone();
                    // A [Serializable] class instance held in a field, and each element of a
                    // copied list, is shared by reference with the source here. Unity's serializer
                    // copies such data by value, so each copy gets its own instance.
                    f.SetValue(to, v);
                }
            }
        }

        // Unity's serializer leaves no serialized field of a [Serializable] class (a UnityEvent, say) or a List null: AddComponent makes one.
        internal static void FillSerialized(object target)
        {
            for (Type ty = target.GetType(); ty != null && ty != typeof(MonoBehaviour); ty = ty.BaseType)
                foreach (FieldInfo f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type t = f.FieldType;
                    bool list = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
                    if ((f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && !f.IsInitOnly && f.GetValue(target) == null && (list || t.IsClass && t.IsSerializable && !t.IsAbstract
                        && !t.IsGenericType && t.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null))
                        f.SetValue(target, Activator.CreateInstance(t));
                }
        }

        /// <summary>
        /// Only components are searched here, so GameObjects are never returned. Unity's version
        /// returns GameObjects and assets too.
        /// </summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return GameObject.all.SelectMany(g => g.components).OfType<T>().ToArray(); }
    }
}
