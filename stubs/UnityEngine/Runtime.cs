// Stand-in for UnityEngine's runtime services: Time, Input, Debug, PlayerPrefs, Application,
// Screen, SceneManager, Resources, AssetBundle, GUILayout and the attributes src/ carries.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        // Each frame is one fixed real step, scaled by timeScale for game time.
        public const float Step = 0.02f;
        public static float timeScale = 1;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        internal static void Advance()
        {
            frameCount++;
            deltaTime = Step * timeScale;
            time += deltaTime;
            // Real time also moves one fixed step per frame, not by the wall clock as in Unity, so
            // real-time waits depend only on how many frames run.
            realtimeSinceStartup += Step;
        }
        internal static void Reset() { timeScale = 1; deltaTime = time = realtimeSinceStartup = 0; frameCount = 0; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }
    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        internal static bool[] held = new bool[3], wasHeld = new bool[3];
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static Vector3 mousePosition;
        internal static Touch[] touchList = new Touch[0];
        static bool[] down = new bool[3];

        internal static void BeginFrame()
        {
            for (int i = 0; i < 3; i++) { down[i] = held[i] && !wasHeld[i]; wasHeld[i] = held[i]; }
            keysDown = new HashSet<KeyCode>(keys);
            keys.Clear();
        }
        public static bool GetMouseButton(int b) => held[b];
        public static bool GetMouseButtonDown(int b) => down[b];
        public static bool GetKeyDown(KeyCode k) => keysDown.Contains(k);
        public static int touchCount => touchList.Length;
        public static Touch GetTouch(int i) => touchList[i];
        internal static void Reset()
        {
            held = new bool[3]; wasHeld = new bool[3]; down = new bool[3];
            keys.Clear(); keysDown.Clear(); touchList = new Touch[0]; mousePosition = Vector3.zero;
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild = true;
        internal static readonly List<string> Logs = new List<string>();
        static void Write(string kind, object message)
        {
            string line = kind + message;
            Logs.Add(line);
            Console.WriteLine(line);
        }
        /// <summary>
        /// A null message writes an empty line here, where Unity logs the word Null.
        /// </summary>
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
    }

    /// <summary>
    /// Values live only in this in-memory dictionary and are wiped by DeleteAll in
    /// EngineHost.Reset, whereas Unity keeps them in persistent storage across runs.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> store = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => store.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => store.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => store.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => store[key] = value;
        public static void SetFloat(string key, float value) => store[key] = value;
        public static bool HasKey(string key) => store.ContainsKey(key);
        public static void DeleteKey(string key) => store.Remove(key);
        public static void DeleteAll() => store.Clear();
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static string identifier = "com.example.cararena";
        public static string version = "1.0";
        public static string streamingAssetsPath = "StreamingAssets";
        public static string dataPath = "Assets";
        public static bool runInBackground;
        internal static readonly List<string> OpenedURLs = new List<string>();
        internal static int QuitCalls;
        /// <summary>
        /// Records and prints the URL instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) { OpenedURLs.Add(url); Console.WriteLine("OpenURL: " + url); }
        /// <summary>
        /// Counts the call and keeps running, whereas a Unity player shuts down.
        /// </summary>
        public static void Quit() { QuitCalls++; Console.WriteLine("Application.Quit"); }
    }

    public struct Resolution { public int width, height; }
    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }
    public static class Screen
    {
        public static int width = 1920, height = 1080;
        /// <summary>
        /// A fixed value, not the device's screen density that Unity reports.
        /// </summary>
        public static float dpi = 160;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
        public static Resolution currentResolution => new Resolution { width = width, height = height };
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        // The host's assets, else a text file shipped in a Resources folder beside the program.
        public static Object Load(string path)
        {
            if (assets.TryGetValue(path, out var o)) return o;
            string dir = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
            string file = System.IO.Directory.Exists(dir) ? System.IO.Directory.GetFiles(dir, System.IO.Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset(System.IO.File.ReadAllText(file)) { name = path };
        }
        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    public class AssetBundle : Object
    {
        // Bundles are the host's, by file path (streamingAssetsPath/key); asset names are kept as
        // the build writes them: lower-case asset paths.
        internal static readonly Dictionary<string, Dictionary<string, Object>> files = new Dictionary<string, Dictionary<string, Object>>();
        Dictionary<string, Object> content;
        public static AssetBundle LoadFromFile(string path) =>
            files.TryGetValue(path, out var c) ? new AssetBundle { content = c, name = path } : null;
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) => new AssetBundleCreateRequest(LoadFromFile(path));
        public string[] GetAllAssetNames() => content.Keys.ToArray();
        public T LoadAsset<T>(string path) where T : Object => content.TryGetValue(path, out var o) ? o as T : null;
        /// <summary>
        /// Ignores its argument and only marks the bundle destroyed. Unity, given true, also
        /// destroys the assets loaded from the bundle.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
    }

    // Progress climbs over a few frames; the bundle is ready when it reaches 1.
    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal static readonly List<AssetBundleCreateRequest> loading = new List<AssetBundleCreateRequest>();
        readonly AssetBundle bundle;
        internal AssetBundleCreateRequest(AssetBundle b) { bundle = b; loading.Add(this); }
        public AssetBundle assetBundle => isDone ? bundle : null;
        internal static void TickAll()
        {
            foreach (var r in loading) { r.progress = Math.Min(1, r.progress + 0.25f); r.isDone = r.progress >= 1; }
            loading.RemoveAll(r => r.isDone);
        }
    }

    public class GUIStyleState { public Color textColor; }
    public class GUIStyle { public int fontSize; public GUIStyleState normal = new GUIStyleState(); }
    public static class GUILayout
    {
        internal static readonly List<string> Drawn = new List<string>();
        internal static readonly HashSet<string> clicks = new HashSet<string>();
        static HashSet<string> frameClicks = new HashSet<string>();
        internal static void BeginFrame() { Drawn.Clear(); frameClicks = new HashSet<string>(clicks); clicks.Clear(); }
        public static void Label(string text, GUIStyle style) => Drawn.Add(text);
        public static bool Button(string text) { Drawn.Add("[" + text + "]"); return frameClicks.Remove(text); }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    public class PropertyAttribute : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }
    public struct Scene
    {
        public string name { get; }
        public int buildIndex { get; }
        internal Scene(string name, int index) { this.name = name; buildIndex = index; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        internal static void RaiseLoaded(Scene s) => sceneLoaded?.Invoke(s, LoadSceneMode.Single);
        internal static void ClearHandlers() => sceneLoaded = null;
        public static Scene GetActiveScene() => Engine.active;
        public static void LoadScene(string name) { Engine.pendingScene = name; Engine.pendingOp = null; }
        /// <summary>
        /// Takes the index-th registered scene in the order of Engine.scenes, not an entry of the
        /// build settings as Unity does.
        /// </summary>
        public static void LoadScene(int index) => LoadScene(Engine.scenes.Keys.ElementAt(index));
        public static AsyncOperation LoadSceneAsync(string name)
        {
            LoadScene(name);
            Engine.pendingFrames = 0;
            return Engine.pendingOp = new AsyncOperation();
        }
    }
}
