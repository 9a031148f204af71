// Stand-in for the Unity engine's services: scene loading, logging, the application, the screen,
// PlayerPrefs, Resources, input and vibration. Data persists in one folder (PLAYER_DATA_DIR).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene _active;
        static readonly List<(string name, AsyncOperation op)> _pending = new List<(string, AsyncOperation)>();

        internal static void Reset() { _active = default; _pending.Clear(); }

        public static Scene GetActiveScene() => _active;

        public static void LoadScene(string sceneName) => Queue(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName) => Queue(sceneName);

        static AsyncOperation Queue(string sceneName)
        {
            if (!Engine.Scenes.ContainsKey(sceneName))
                throw new ArgumentException($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings");
            var op = new AsyncOperation();
            _pending.Add((sceneName, op));
            return op;
        }

        // A queued load happens at the start of the next frame, as in Unity.
        internal static void ProcessLoads()
        {
            if (_pending.Count == 0) return;
            var loads = _pending.ToList();
            _pending.Clear();
            foreach (var (name, op) in loads)
            {
                Load(name);
                op.Complete();
            }
        }

        static void Load(string name)
        {
            foreach (var root in Engine.Roots.ToList())
                if (!root._dontDestroy) Engine.DestroyNow(root);
            _active = new Scene { name = name };
            Engine.Suspend();
            try { Engine.Scenes[name](); }
            finally { Engine.Resume(); }
            Debug.Log($"[Scene] {name} loaded");
        }
    }
}

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>Where log lines go; the Player prints them, tests may collect them.</summary>
        public static Action<LogType, string> Sink = (type, line) =>
        {
            lock (Console.Out) Console.WriteLine(type == LogType.Log ? line : $"[{type}] {line}");
        };

        public static void Log(object message) => Sink(LogType.Log, message?.ToString() ?? "Null");
        public static void LogError(object message) => Sink(LogType.Error, message?.ToString() ?? "Null");
        public static void LogException(Exception exception) => Sink(LogType.Exception, exception.ToString());
    }

    public enum RuntimePlatform { Android, IPhonePlayer, LinuxPlayer }

    public static class Application
    {
        /// <summary>
        /// Always reports Android, whatever machine runs it; Unity reports the platform the player
        /// actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string version = "1.0.0";
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("PLAYER_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-player");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static void Quit()
        {
            foreach (var b in Engine.AllBehaviours().ToList()) Engine.Send(b, "OnApplicationQuit");
            PlayerPrefs.Save();
            Engine.QuitRequested = true;
        }

        /// <summary>
        /// The URL is only logged; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log($"[OpenURL] {url}");

        /// <summary>The Player's way to tell the scripts the app went to the background or came back.</summary>
        public static void SetPaused(bool paused)
        {
            foreach (var b in Engine.AllBehaviours().ToList())
            {
                Engine.Send(b, "OnApplicationFocus", !paused);
                Engine.Send(b, "OnApplicationPause", paused);
            }
        }
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class Handheld
    {
        /// <summary>
        /// Only a log line is written; on a handheld device Unity makes it vibrate.
        /// </summary>
        public static void Vibrate() => Debug.Log("[Vibrate]");
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> _values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null)
                    _values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                return _values;
            }
        }

        /// <summary>Forgets what was read, so the next read comes from the data folder again.</summary>
        public static void Reload() => _values = null;

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;
        /// <summary>
        /// Every change is written to the file at once here; Unity keeps changes in memory until
        /// Save is called or the application quits.
        /// </summary>
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        public static void Save()
        {
            if (_values != null) File.WriteAllText(FilePath, JsonConvert.SerializeObject(_values, Formatting.Indented));
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

        /// <summary>Registers a prefab or asset the Player's table makes for a path.</summary>
        public static void Register(string path, Object asset) => _assets[path] = asset;

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            // A path with no registered asset gives a newly made asset, a blank GameObject for
            // GameObject or Object, instead of the null Unity returns.
            if (_assets.TryGetValue(path, out var found) && type.IsInstanceOfType(found)) return found;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            Object asset = type == typeof(GameObject) || type == typeof(Object)
                ? new GameObject(name, true) { _blank = true }
                : (Object)Activator.CreateInstance(type);
            asset.name = name;
            _assets[path] = asset;
            return asset;
        }
    }

    public enum KeyCode { None = 0, Escape = 27, Space = 32, Return = 13, Mouse0 = 323 }

    public static class Input
    {
        static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        static bool _mouseDown;
        public static Vector3 mousePosition { get; set; }

        internal static void Reset() { _down.Clear(); _mouseDown = false; mousePosition = Vector3.zero; }
        internal static void EndFrame() { _down.Clear(); _mouseDown = false; }

        /// <summary>The Player's key press: the key reads as down during the next frame.</summary>
        public static void PressKey(KeyCode key) => _down.Add(key);
        /// <summary>The Player's mouse press at a screen position, for the next frame.</summary>
        public static void PressMouse(Vector3 position) { mousePosition = position; _mouseDown = true; }

        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
        public static bool GetMouseButtonDown(int button) => button == 0 && _mouseDown;
    }
}
