// Stand-in for the Unity engine: input fed by the host, PlayerPrefs kept in a file, scene loading,
// Resources, logging and the small static services the scripts call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Only these few keys exist in this stub, and they are numbered from 0 in declaration order,
    /// unlike Unity's KeyCode, whose members carry key-code values (Escape is 27, A is 97).
    /// </summary>
    public enum KeyCode
    {
        Escape, LeftShift, LeftArrow, RightArrow, A, B, C, F, X, Y, Z
    }

    /// <summary>Keys and buttons go by name, case and spaces aside ("joystick button 7" is
    /// JoystickButton7). Press, Hold, Release and SetAxis are the stand-in's feed from the host.</summary>
    public static class Input
    {
        static HashSet<string> down = new HashSet<string>();
        static HashSet<string> next = new HashSet<string>();
        static readonly HashSet<string> held = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        static string Key(string name) { return name.Replace(" ", "").ToLowerInvariant(); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(Key(key.ToString())); }
        public static bool GetKeyDown(string name) { return down.Contains(Key(name)); }
        public static bool GetKey(KeyCode key) { return Held(key.ToString()); }
        public static bool GetButtonDown(string name) { return down.Contains(Key(name)); }
        public static bool GetMouseButton(int button) { return Held("mouse" + button); }
        static bool Held(string name) { return held.Contains(Key(name)) || down.Contains(Key(name)); }
        /// <summary>
        /// The host's value is returned as set, with no smoothing, so GetAxis and GetAxisRaw always
        /// agree here. An axis never set reads 0, while Unity raises an error for an axis missing
        /// from its input settings.
        /// </summary>
        public static float GetAxis(string name) { return axes.TryGetValue(Key(name), out float v) ? v : 0f; }
        public static float GetAxisRaw(string name) { return GetAxis(name); }

        /// <summary>Presses keys or buttons for the next frame only.</summary>
        public static void Press(params string[] names) { foreach (string n in names) next.Add(Key(n)); }
        /// <summary>Holds a key until Release; it reads as pressed down on the next frame.</summary>
        public static void Hold(string name) { held.Add(Key(name)); next.Add(Key(name)); }
        public static void Release(string name) { held.Remove(Key(name)); }
        public static void SetAxis(string name, float value) { axes[Key(name)] = value; }

        internal static void BeginFrame() { down = next; next = new HashSet<string>(); }
        internal static void Reset() { down.Clear(); next.Clear(); held.Clear(); axes.Clear(); }
    }

    public static class Debug
    {
        /// <summary>Every logged line, in order; the host prints them.</summary>
        public static readonly List<string> logged = new List<string>();
        public static void Log(object message) { logged.Add(message == null ? "" : message.ToString()); }
        public static void LogError(object message) { logged.Add("Error: " + message); }
        internal static void LogException(Exception e) { logged.Add(e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim()); }
    }

    /// <summary>Kept in a JSON file chosen by Engine.Reset, written on Save.</summary>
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

        public static int GetInt(string key, int defaultValue = 0) { return store.ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return store.floats.TryGetValue(key, out float v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return store.strings.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Remove(key); store.ints[key] = value; }
        public static void SetFloat(string key, float value) { Remove(key); store.floats[key] = value; }
        public static void SetString(string key, string value) { Remove(key); store.strings[key] = value; }
        public static bool HasKey(string key) { return store.ints.ContainsKey(key) || store.floats.ContainsKey(key) || store.strings.ContainsKey(key); }
        static void Remove(string key) { store.ints.Remove(key); store.floats.Remove(key); store.strings.Remove(key); }
        public static void DeleteAll() { store = new Store(); }
        public static void Save() { if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(store)); }
    }

    public static class Application
    {
        public static string loadedLevelName { get { return Engine.sceneName; } }
        public static int loadedLevel { get { return Engine.sceneNames.IndexOf(Engine.sceneName); } }
        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadLevel(string name) { Engine.pendingScene = name; }
        public static void LoadLevel(int index) { LoadLevel(Engine.sceneNames[index]); }
        public static void Quit() { PlayerPrefs.Save(); Engine.Quit = true; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Stand-in only: registers an asset under a resource path; a GameObject becomes a prefab.</summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go) Engine.MarkAsset(go);
            assets[path] = asset;
        }
        internal static void Reset() { assets.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        /// <summary>Registered assets first, then Resources/path.txt (TextAsset) or .mat (Material)
        /// beside the program.</summary>
        public static Object Load(string path, Type type)
        {
            Object found;
            if (!assets.TryGetValue(path, out found))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
                string name = Path.GetFileName(path);
                // A .mat file gives a blank Material carrying only its name, whereas Unity loads
                // the material's stored shader and properties.
                if (File.Exists(file + ".txt")) found = new TextAsset(File.ReadAllText(file + ".txt")) { name = name };
                else if (File.Exists(file + ".mat")) found = new Material { name = name };
            }
            return type.IsInstanceOfType(found) ? found : null;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        internal TextAsset(string text) { this.text = text; }
    }

    public static class Cursor { public static bool visible = true; }
    public static class AudioListener { public static float volume = 1f; }

    public static class LayerMask
    {
        public static int NameToLayer(string layerName)
        {
            // Every other name gives 0 here, whereas Unity returns -1 for a layer name that is not
            // defined.
            return layerName == "IgnoreCollision" ? Physics.IgnoreCollisionLayer : 0;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation operation = new AsyncOperation { sceneName = sceneName };
            Engine.pendingAsync = operation;
            return operation;
        }
    }
}
