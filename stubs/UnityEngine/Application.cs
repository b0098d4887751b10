// Stands in for the Unity engine: Application (data folder, level loading through the start, quit), PlayerPrefs
// (kept in a JSON file in the data folder) and Resources (blank placeholders named by their path: no art exists).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.Internal;

namespace UnityEngine
{

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string persistentDataPath { get { return Runtime.DataPath; } }

        public static string loadedLevelName { get; internal set; } = "";

        /// <summary>Loads the level at the end of this frame: objects not kept by DontDestroyOnLoad are destroyed,
        /// then the start builds the scene.</summary>
        public static void LoadLevel(string name) { Runtime.RequestLoad(name); }

        public static void Quit() { Runtime.QuitRequested = true; }

        public static string version { get { return "1.0"; } }

        /// <summary>Online: the services the game reaches are the in-process stand-ins of stubs/Services.</summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static int targetFrameRate { get; set; } = -1;

    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, string[]> values = new Dictionary<string, string[]>();
        private static bool dirty;

        private static string FilePath { get { return Path.Combine(Runtime.DataPath, "PlayerPrefs.json"); } }

        internal static void Load()
        {
            values.Clear();
            dirty = false;
            if (File.Exists(FilePath))
            {
                foreach (KeyValuePair<string, string[]> kv in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)))
                {
                    values[kv.Key] = kv.Value;
                }
            }
        }

        internal static void Flush()
        {
            if (dirty)
            {
                Save();
            }
        }

        public static void Save()
        {
            if (Runtime.DataPath == null)
            {
                return;
            }
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
            dirty = false;
        }

        private static void Set(string key, string type, string value)
        {
            values[key] = new[] { type, value };
            dirty = true;
        }

        private static string Get(string key, string type)
        {
            string[] v;
            return values.TryGetValue(key, out v) && v[0] == type ? v[1] : null;
        }

        public static void SetInt(string key, int value) { Set(key, "int", value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }

        public static void SetString(string key, string value) { Set(key, "string", value); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v = Get(key, "int");
            return v != null ? int.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "") { return Get(key, "string") ?? defaultValue; }

        public static bool HasKey(string key) { return values.ContainsKey(key); }

        public static void DeleteKey(string key) { dirty |= values.Remove(key); }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        internal static void Clear() { loaded.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(GameObject)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        /// <summary>A blank asset of the type named by its path (the same one for the same path); GameObjects and
        /// components come as a prefab (never active in the scene) to Instantiate.</summary>
        public static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            Object asset;
            if (loaded.TryGetValue(key, out asset) && asset)
            {
                return asset;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = new GameObject(path);
                prefab.isAsset = true;
                prefab.keepOnLoad = true;
                asset = type == typeof(GameObject) ? (Object)prefab : prefab.GetComponent(type) ?? prefab.AddComponent(type);
            }
            else
            {
                asset = (Object)Activator.CreateInstance(type, true);
                asset.name = path;
            }
            loaded[key] = asset;
            return asset;
        }
    }
}
