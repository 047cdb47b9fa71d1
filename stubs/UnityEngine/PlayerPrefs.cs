// Stand-in for UnityEngine.PlayerPrefs (Unity is absent): kept in PlayerPrefs.json in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }
        static Store store;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
        static Store Prefs
        {
            get
            {
                if (store == null)
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                return store;
            }
        }
        internal static void Reload() { store = null; }

        /// <summary>
        /// Every Set and DeleteKey writes the whole file at once in this stub. Unity keeps changes
        /// in memory until Save is called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { DeleteKey(key, false); Prefs.ints[key] = value; Save(); }
        public static void SetFloat(string key, float value) { DeleteKey(key, false); Prefs.floats[key] = value; Save(); }
        public static void SetString(string key, string value) { DeleteKey(key, false); Prefs.strings[key] = value; Save(); }
        public static int GetInt(string key, int defaultValue = 0) { return Prefs.ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Prefs.floats.TryGetValue(key, out float v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Prefs.strings.TryGetValue(key, out string v) ? v : defaultValue; }
        public static bool HasKey(string key) { return Prefs.ints.ContainsKey(key) || Prefs.floats.ContainsKey(key) || Prefs.strings.ContainsKey(key); }
        public static void DeleteKey(string key) { DeleteKey(key, true); }
        static void DeleteKey(string key, bool save) { Prefs.ints.Remove(key); Prefs.floats.Remove(key); Prefs.strings.Remove(key); if (save) Save(); }
        public static void DeleteAll() { store = new Store(); Save(); }
        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs)); }
    }
}
