// Stand-in for the Unity engine: time, log, application, screen, input, resources, cameras and the
// inspector attributes that the game's scripts use.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale = 1f;

        internal static void Advance(float frameTime)
        {
            frameCount++;
            unscaledDeltaTime = frameTime;
            deltaTime = frameTime * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = 0f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception,
    }

    public static class Debug
    {
        public static void Log(object message) { Write(message, string.Empty, LogType.Log); }
        public static void LogWarning(object message) { Write(message, string.Empty, LogType.Warning); }
        public static void LogError(object message) { Write(message, string.Empty, LogType.Error); }

        public static void LogException(Exception exception)
        {
            Write(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? string.Empty, LogType.Exception);
        }

        private static void Write(object message, string stackTrace, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            System.Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.RaiseLog(text, stackTrace, type);
        }
    }

    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// The folder named by SLAM_PERSISTENT_DATA_PATH, else .slam/persistent under the user's home;
        /// made when missing.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("SLAM_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".slam", "persistent");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>As in the engine, only messages of the thread that runs the frames are raised.</summary>
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            bool frameThread = EngineHost.FrameThread == null || EngineHost.FrameThread == System.Threading.Thread.CurrentThread;
            if (handler != null && frameThread) handler(condition, stackTrace, type);
        }

        internal static void ResetLogHandlers() { logMessageReceived = null; }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        A = 97,
        D = 100,
    }

    /// <summary>The host's part sets what the keys and the mouse do (EngineHost has no say here).</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static readonly HashSet<int> mouseButtons = new HashSet<int>();

        public static Vector3 mousePosition;

        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetMouseButton(int button) { return mouseButtons.Contains(button); }

        /// <summary>Host driver, no engine API: holds or releases a key.</summary>
        public static void SetKey(KeyCode key, bool held) { if (held) keys.Add(key); else keys.Remove(key); }

        /// <summary>Host driver, no engine API: holds or releases a mouse button.</summary>
        public static void SetMouseButton(int button, bool held) { if (held) mouseButtons.Add(button); else mouseButtons.Remove(button); }

        internal static void Reset()
        {
            keys.Clear();
            mouseButtons.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public static class Resources
    {
        /// <summary>
        /// What the host registered under the path, else a TextAsset of the data file under
        /// Resources/ beside the build (any extension), else null.
        /// </summary>
        public static Object Load(string path)
        {
            Object asset;
            if (EngineHost.resources.TryGetValue(path, out asset)) return asset;
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            if (Directory.Exists(dir))
            {
                foreach (string file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
                {
                    return new TextAsset(File.ReadAllText(file));
                }
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>The first live camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.LiveObjects())
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && go.tag == "MainCamera" && go.activeInHierarchy) return c;
                }
                return null;
            }
        }
    }

    public class Renderer : Component
    {
        public Bounds bounds;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static string activeScene = string.Empty;

        /// <summary>Destroys every object not kept through loads, then builds the scene the host registered.</summary>
        public static void LoadScene(string sceneName) { EngineHost.LoadScene(sceneName); }
    }
}
