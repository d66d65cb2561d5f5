// Stand-in for the engine's services: Time, Input, Application, Debug, PlayerPrefs, Resources,
// yield instructions, LayerMask, GUI.matrix and AssetBundle. The host sets input and steps time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Time.Advance moves the clocks one frame and scales deltaTime and time by timeScale, while
    /// realtimeSinceStartup takes the unscaled step. Keys the host presses stay down until EndFrame
    /// clears them. PlayerPrefs keeps one value per key across its three typed maps.
    /// </summary>
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float timeScale = 1;
        public static float realtimeSinceStartup { get; private set; }
        public static float fixedDeltaTime = 0.02f;
        internal static float fixedTime;
        public static int frameCount { get; private set; }
        internal static void Reset() { time = deltaTime = realtimeSinceStartup = fixedTime = 0; timeScale = 1; frameCount = 0; }
        internal static void Advance(float dt)
        {
            realtimeSinceStartup += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            frameCount++;
        }
    }

    public enum KeyCode { None, A, D, S }

    public static class Input
    {
        public static Vector3 mousePosition { get; private set; }
        static bool button;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        /// <summary>
        /// Only button 0 is ever reported as held; the engine also reports the other mouse buttons.
        /// </summary>
        public static bool GetMouseButton(int b) => b == 0 && button;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        /// <summary>Set by the host: where the pointer is and whether the left button is held.</summary>
        public static void SetPointer(Vector2 position, bool down) { mousePosition = position; button = down; }
        /// <summary>Set by the host: a key that goes down in the next frame.</summary>
        public static void PressKey(KeyCode key) => keys.Add(key);
        internal static void EndFrame() => keys.Clear();
        internal static void Reset() { mousePosition = Vector3.zero; button = false; keys.Clear(); }
    }

    public enum RuntimePlatform { OSXEditor, WindowsEditor, OSXPlayer, IPhonePlayer, OSXWebPlayer, WindowsWebPlayer }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.OSXEditor;
        public static bool isEditor => platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.WindowsEditor;
        public static string loadedLevelName { get; internal set; }
        public static bool quit { get; private set; }
        public static void LoadLevel(string name) => World.QueueLoad(name, false);
        public static AsyncOperation LoadLevelAdditiveAsync(string name) => World.QueueLoad(name, true);
        /// <summary>
        /// Only logs the address; nothing is opened, unlike the engine.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);
        public static void Quit() { Debug.Log("Application.Quit"); quit = true; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message?.ToString() ?? "Null");
        public static void LogError(object message) => Log("Error: " + message);
        public static void LogException(Exception e) => Log("Exception: " + e);
    }

    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }
        static Store store = new Store();
        static string file;
        internal static void Open(string path)
        {
            file = path;
            store = path != null && File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
        }
        static void Save() { if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(store)); }
        static void Set<T>(Dictionary<string, T> d, string key, T value)
        {
            store.ints.Remove(key); store.floats.Remove(key); store.strings.Remove(key);
            d[key] = value;
            // Every set writes the file at once, while the engine writes preferences on quit or on
            // PlayerPrefs.Save.
            Save();
        }
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => store.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key) => store.floats.TryGetValue(key, out var v) ? v : 0;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => store.strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Set(store.ints, key, value);
        public static void SetFloat(string key, float value) => Set(store.floats, key, value);
        public static void SetString(string key, string value) => Set(store.strings, key, value);
        public static bool HasKey(string key) => store.ints.ContainsKey(key) || store.floats.ContainsKey(key) || store.strings.ContainsKey(key);
        /// <summary>Every stored value as `key=value` lines, for the host.</summary>
        public static IEnumerable<string> Dump()
        {
            var all = new SortedDictionary<string, object>(StringComparer.Ordinal);
            foreach (var p in store.ints) all[p.Key] = p.Value;
            foreach (var p in store.floats) all[p.Key] = p.Value;
            foreach (var p in store.strings) all[p.Key] = p.Value;
            foreach (var p in all) yield return p.Key + "=" + p.Value;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        public static Object Load(string path, Type type)
        {
            var prefab = World.Prefab(path);
            if (prefab != null) return type.IsInstanceOfType(prefab) ? prefab : null;
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return type == typeof(TextAsset) && File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = path } : null;
        }
        public static void UnloadUnusedAssets() { }
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds, until;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public static class LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water" };
        public static int NameToLayer(string name)
        {
            // An unknown name is added and gets a new index here, unlike the engine, which returns
            // -1.
            if (!names.Contains(name)) names.Add(name);
            return names.IndexOf(name);
        }
    }

    public static class GUI
    {
        public static Matrix4x4 matrix;
    }

    public class AssetBundle : Object { }
}
