// Stand-in for the Unity player's loop (Unity is absent): hosts and tests call EngineLoop.RunFrame(dt) to run one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> timedDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        static float fixedAccumulator;
        // Engine components that step with the frame (animators, audio, agents...) register here.
        public static event Action<float> OnEngineUpdate;
        public static event Action OnReset;
        public static event Action<float> OnFixedStep;

        class InvokeEntry { public MonoBehaviour mb; public string name; public float at; public float repeat; public bool cancelled; }

        /// <summary>Forgets every object, timer and scene: a fresh player, as at launch.</summary>
        public static void Reset()
        {
            foreach (GameObject g in GameObject.all.ToArray()) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
            GameObject.all.Clear();
            behaviours.Clear(); pendingDestroy.Clear(); timedDestroy.Clear(); invokes.Clear();
            fixedAccumulator = 0f; loading = 0;
            Time.ResetClock();
            SceneManager.ResetScenes();
            Application.ResetApp();
            OnReset?.Invoke();
        }

        /// <summary>Runs one frame of dt seconds: Start, FixedUpdate, Update, coroutines, Invoke, LateUpdate, OnGUI, end of frame.</summary>
        public static void RunFrame(float dt)
        {
            Time.BeginFrame(dt);
            RunStarts();
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && Time.fixedDeltaTime > 0f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixed = true;
                foreach (MonoBehaviour mb in Live()) if (mb.started) Call(mb, "FixedUpdate", null);
                OnFixedStep?.Invoke(Time.fixedDeltaTime);
                Time.inFixed = false;
            }
            foreach (MonoBehaviour mb in Live()) if (mb.started) Call(mb, "Update", null);
            RunStarts();
            OnEngineUpdate?.Invoke(Time.deltaTime);
            StepCoroutines(false);
            RunInvokes();
            foreach (MonoBehaviour mb in Live()) if (mb.started) Call(mb, "LateUpdate", null);
            // OnGUI runs once per frame here. Unity calls it at least twice a frame, once per GUI
            // event such as layout and repaint.
            foreach (MonoBehaviour mb in Live()) if (mb.started) Call(mb, "OnGUI", null);
            StepCoroutines(true);
            EndOfFrame();
        }

        static IEnumerable<MonoBehaviour> Live() { return behaviours.ToArray().Where(mb => !mb.destroyed && mb.onState); }

        static void RunStarts()
        {
            MonoBehaviour[] todo;
            while ((todo = behaviours.Where(mb => !mb.destroyed && mb.onState && !mb.started).ToArray()).Length > 0)
                foreach (MonoBehaviour mb in todo)
                {
                    if (mb.started || !mb.onState || mb.destroyed) continue;
                    mb.started = true;
                    CallMessage(mb, "Start");
                }
        }

        /// <summary>Runs the end of the frame: timed and pending destroys, then a pending scene load.</summary>
        public static void EndOfFrame()
        {
            foreach (var pair in timedDestroy.ToArray())
                if (Time.time >= pair.Value) { timedDestroy.Remove(pair); Object.Destroy(pair.Key); }
            while (pendingDestroy.Count > 0)
            {
                Object[] list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
            SceneManager.ProcessPendingLoad();
        }

        internal static void DestroyLater(Object o, float at) { timedDestroy.Add(new KeyValuePair<Object, float>(o, at)); }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (Transform c in g.transform.children.ToArray()) DestroyNow(c.gameObject);
                foreach (Component c in g.components.ToArray()) if (!(c is Transform)) DestroyComponent(c);
                g.destroyed = true;
                if (g.transform.parentTf != null) g.transform.parentTf.children.Remove(g.transform);
                g.transform.destroyed = true;
                GameObject.all.Remove(g);
            }
            else if (o is Component c) { DestroyComponent(c); c.gameObject.RemoveComponent(c); }
            else o.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.onState) { mb.onState = false; CallMessage(mb, "OnDisable"); }
                if (mb.awoken) CallMessage(mb, "OnDestroy");
                foreach (Coroutine co in mb.coroutines) co.done = true;
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        static int loading;
        /// <summary>While a scene is being built, no Awake or OnEnable runs: Unity sets every serialized field first.</summary>
        public static void BeginSceneLoad() { loading++; }
        /// <summary>Ends the build of a scene: Awake and OnEnable for everything that is active, as Unity does after a load.</summary>
        public static void EndSceneLoad()
        {
            if (loading > 0 && --loading > 0) return;
            foreach (GameObject g in GameObject.all.ToArray()) if (!g.destroyed && g.transform.parent == null) RefreshActive(g);
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                RefreshBehaviour(mb);
            }
        }

        /// <summary>Brings every behaviour under g in line with its active state: Awake, OnEnable, OnDisable.</summary>
        internal static void RefreshActive(GameObject g)
        {
            if (loading > 0) return;
            bool active = g.activeInHierarchy;
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour mb) RefreshBehaviour(mb);
            if (!active)
                foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>()) foreach (Coroutine co in mb.coroutines) co.done = true;
            foreach (Transform child in g.transform.children.ToArray()) RefreshActive(child.gameObject);
        }

        internal static void RefreshBehaviour(MonoBehaviour mb)
        {
            if (mb.destroyed || mb.go == null || loading > 0) return;
            bool active = mb.go.activeInHierarchy;
            if (active && !mb.awoken)
            {
                mb.awoken = true;
                CallMessage(mb, "Awake");
            }
            bool on = active && mb.enabledValue && !mb.destroyed;
            if (on && !mb.onState) { mb.onState = true; CallMessage(mb, "OnEnable"); }
            else if (!on && mb.onState) { mb.onState = false; CallMessage(mb, "OnDisable"); }
        }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) break;
            }
            methodCache[(type, name)] = m;
            return m;
        }

        static void CallMessage(MonoBehaviour mb, string name) { Call(mb, name, null); }

        /// <summary>Calls a message on a behaviour; a returned IEnumerator runs as a coroutine. False when it has none.</summary>
        public static bool Call(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return false;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
            object result;
            try { result = m.Invoke(mb, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); return true; }
            if (result is IEnumerator routine && !mb.destroyed && mb.go.activeInHierarchy) StartCoroutine(mb, routine);
            return true;
        }

        internal static object Invoke(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) { Debug.LogError("Method " + name + " not found on " + mb.GetType().Name); return null; }
            return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
        }

        /// <summary>Unity logs a script's exception and goes on with the frame; so does the stand-in.</summary>
        public static void LogException(Exception e)
        {
            Debug.LogException(e);
            if (ThrowExceptions) throw new Exception("Script exception", e);
        }
        /// <summary>
        /// When set, LogException throws after logging, so a script's exception stops the frame.
        /// Unity has no such switch and always goes on.
        /// </summary>
        public static bool ThrowExceptions;

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) return null;
            var co = new Coroutine { owner = mb };
            co.stack.Push(routine);
            if (!mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                co.done = true;
                return co;
            }
            mb.coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                foreach (Coroutine co in mb.coroutines.ToArray())
                {
                    if (co.done) continue;
                    if ((co.waitFor is WaitForEndOfFrame) != endOfFrame) continue;
                    if (!endOfFrame && co.frame == Time.frameCount) continue;
                    if (Ready(co)) Advance(co);
                }
                mb.coroutines.RemoveAll(c => c.done);
            }
        }

        static bool Ready(Coroutine co)
        {
            object w = co.waitFor;
            switch (w)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= co.resumeAt - 1e-5f;
                case WaitForSecondsRealtime _: return Time.realtimeSinceStartup >= co.resumeAt - 1e-5f;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case AsyncOperation a: return a.isDone;
                case Coroutine c2: return c2.done;
                // Any other yielded object, a WaitForFixedUpdate included, is ready at once.
                // Advance stamped the current frame on it, so it resumes in the next frame's
                // update pass. Unity resumes a WaitForFixedUpdate after the next fixed step.
                default: return true;
            }
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                if (co.owner.destroyed || co.stack.Count == 0) { co.done = true; return; }
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { co.done = true; LogException(e); return; }
                if (co.done) return;
                if (!more) { co.stack.Pop(); if (co.stack.Count == 0) { co.done = true; return; } continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitFor = y;
                co.frame = Time.frameCount;
                if (y is WaitForSeconds ws) co.resumeAt = Time.time + ws.seconds;
                if (y is WaitForSecondsRealtime wr) co.resumeAt = Time.realtimeSinceStartup + wr.waitTime;
                if (y is CustomYieldInstruction c && !c.keepWaiting) { co.waitFor = null; }
                return;
            }
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour mb, string name, float delay, float repeat)
        {
            invokes.Add(new InvokeEntry { mb = mb, name = name, at = Time.time + delay, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string name)
        {
            foreach (InvokeEntry e in invokes) if (e.mb == mb && (name == null || e.name == name)) e.cancelled = true;
            invokes.RemoveAll(e => e.cancelled);
        }
        internal static bool IsInvoking(MonoBehaviour mb, string name) { return invokes.Any(e => !e.cancelled && e.mb == mb && (name == null || e.name == name)); }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.OrderBy(x => x.at).ToArray())
            {
                if (e.cancelled || Time.time < e.at - 1e-5f) continue;
                if (e.mb.destroyed) { e.cancelled = true; continue; }
                if (e.repeat > 0f) e.at += e.repeat; else e.cancelled = true;
                if (e.mb.isActiveAndEnabled || e.repeat <= 0f) Call(e.mb, e.name, null);
            }
            invokes.RemoveAll(x => x.cancelled);
        }

        /// <summary>Tells every live behaviour that the application quits (OnApplicationQuit).</summary>
        public static void Quit()
        {
            // Only OnApplicationQuit is sent here, and nothing is disabled or destroyed. When
            // Unity quits, it goes on to call OnDisable and OnDestroy as it tears down every
            // object.
            foreach (MonoBehaviour mb in behaviours.ToArray()) if (!mb.destroyed) Call(mb, "OnApplicationQuit", null);
        }
    }
}
