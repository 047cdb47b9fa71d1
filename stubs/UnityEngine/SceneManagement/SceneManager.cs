// Stand-in for UnityEngine.SceneManagement (Unity is absent): at the end of the frame the old scene goes and the host builds the new one.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal const int DontDestroyOnLoadHandle = -1;
        readonly int handle;
        internal Scene(int handle) { this.handle = handle; }
        internal int Handle { get { return handle; } }
        public string name { get { return handle == DontDestroyOnLoadHandle ? "DontDestroyOnLoad" : SceneManager.NameOf(handle); } }
        public int buildIndex { get { return SceneManager.buildScenes.IndexOf(name); } }
        /// <summary>
        /// Any nonzero handle counts as loaded here, so a scene that has already been replaced
        /// still reports loaded; Unity reports false once the scene is unloaded.
        /// </summary>
        public bool isLoaded { get { return handle != 0; } }
        public bool IsValid() { return handle != 0; }
        public GameObject[] GetRootGameObjects()
        {
            int h = handle;
            return GameObject.all.Where(g => !g.destroyed && g.transform.parent == null && g.sceneHandle == h).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
        public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
        public override bool Equals(object o) { return o is Scene s && s.handle == handle; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        /// <summary>Build index → scene name, as the build settings list them; the host's "build" command fills it.</summary>
        public static readonly List<string> buildScenes = new List<string>();
        /// <summary>The host's hook: fills the newly active scene named by the argument.</summary>
        public static Action<string> sceneBuilder;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        static readonly Dictionary<int, string> names = new Dictionary<int, string> { { 1, "" } };
        static int nextHandle = 2;
        internal static int activeHandle = 1;
        static string pendingName;
        static AsyncOperation pendingOp;

        internal static string NameOf(int h) { return names.TryGetValue(h, out string n) ? n : ""; }
        /// <summary>
        /// This is always 1 in this stub; Unity counts every loaded scene, which can be more than
        /// one after additive loads.
        /// </summary>
        public static int sceneCount { get { return 1; } }
        public static int sceneCountInBuildSettings { get { return buildScenes.Count; } }
        public static Scene GetActiveScene() { return new Scene(activeHandle); }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(NameOfIndex(sceneBuildIndex), LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadScene(NameOfIndex(sceneBuildIndex), mode); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(NameOfIndex(sceneBuildIndex), LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return LoadSceneAsync(NameOfIndex(sceneBuildIndex), mode); }
        /// <summary>
        /// The mode is ignored and any name is accepted, so every load replaces the active scene
        /// and sceneLoaded always reports Single. Unity keeps the old scene on Additive and logs an
        /// error for a scene that is not in the build settings.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (sceneName == null) { Debug.LogError("Scene to load is null"); return new AsyncOperation(); }
            pendingName = sceneName;
            pendingOp = new AsyncOperation();
            return pendingOp;
        }

        static string NameOfIndex(int index)
        {
            if (index < 0 || index >= buildScenes.Count) { Debug.LogError("Cannot load scene: Invalid scene index " + index); return null; }
            return buildScenes[index];
        }

        internal static void ProcessPendingLoad()
        {
            if (pendingName == null) return;
            string n = pendingName; AsyncOperation op = pendingOp;
            pendingName = null; pendingOp = null;
            LoadNow(n);
            op.Complete();
        }

        /// <summary>Destroys the active scene's objects (not those kept with DontDestroyOnLoad), then makes scene NAME active and asks the host to fill it.</summary>
        public static void LoadNow(string sceneName)
        {
            foreach (GameObject g in GetActiveScene().GetRootGameObjects()) EngineLoop.DestroyNow(g);
            int h = nextHandle++;
            names[h] = sceneName;
            activeHandle = h;
            Time.LevelLoaded();
            EngineLoop.BeginSceneLoad();
            try { sceneBuilder?.Invoke(sceneName); }
            finally { EngineLoop.EndSceneLoad(); }
            sceneLoaded?.Invoke(new Scene(h), LoadSceneMode.Single);
        }

        internal static void ResetScenes()
        {
            names.Clear(); names[1] = ""; activeHandle = 1; nextHandle = 2;
            pendingName = null; pendingOp = null;
            buildScenes.Clear();
        }
    }
}
