// Stand-in for Unity's Application, Screen, Input, SystemInfo, Debug and Random (settings from environment variables).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        static Application() { Load(); }

        public static string persistentDataPath { get; private set; }
        public static RuntimePlatform platform { get; private set; }
        public static NetworkReachability internetReachability { get; private set; }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor; } }
        /// <summary>
        /// Always "1.0.0" here, while Unity returns the version set in the player settings.
        /// </summary>
        public static string version { get { return "1.0.0"; } }
        public static string productName { get { return "Showroom"; } }
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Only prints the address here, while Unity opens it with the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }

        // UNITY_PERSISTENT_DATA_PATH (default: <app folder>/PersistentData), UNITY_PLATFORM, UNITY_INTERNET_REACHABILITY.
        internal static void Load()
        {
            string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
            if (string.IsNullOrEmpty(path)) path = Path.Combine(AppContext.BaseDirectory, "PersistentData");
            Directory.CreateDirectory(path);
            persistentDataPath = path.Replace('\\', '/').TrimEnd('/');
            platform = Setting("UNITY_PLATFORM", RuntimePlatform.WindowsPlayer);
            internetReachability = Setting("UNITY_INTERNET_REACHABILITY", NetworkReachability.ReachableViaLocalAreaNetwork);
            targetFrameRate = -1;
        }
        internal static T Setting<T>(string variable, T fallback) where T : struct
        {
            string v = Environment.GetEnvironmentVariable(variable);
            return !string.IsNullOrEmpty(v) && Enum.TryParse(v, true, out T r) ? r : fallback;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        static Screen() { Load(); }

        public static int width { get; private set; }
        public static int height { get; private set; }
        // The display's size (the setting); SetResolution changes only the window (width/height).
        public static Resolution currentResolution { get; private set; }
        public static bool fullScreen { get; set; }

        /// <summary>
        /// Takes effect at once here, while Unity applies the new resolution only when the current
        /// frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width; Screen.height = height; fullScreen = fullscreen;
        }

        // UNITY_SCREEN_WIDTH / UNITY_SCREEN_HEIGHT, default 1920x1080.
        internal static void Load()
        {
            int.TryParse(Environment.GetEnvironmentVariable("UNITY_SCREEN_WIDTH"), out int w);
            int.TryParse(Environment.GetEnvironmentVariable("UNITY_SCREEN_HEIGHT"), out int h);
            width = w > 0 ? w : 1920;
            height = h > 0 ? h : 1080;
            currentResolution = new Resolution { width = width, height = height };
            fullScreen = false;
        }
    }

    public enum KeyCode { Escape = 27 }
    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    // Values come from StandIn.Set*; downs, ups and axes last one frame.
    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static Vector3 mousePositionValue;
        internal static Touch[] touches = new Touch[0];
        static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];

        public static bool touchSupported { get { return Application.isMobilePlatform; } }
        public static Vector3 mousePosition { get { return mousePositionValue; } }
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetMouseButton(int button) { return held[button]; }
        public static bool GetMouseButtonDown(int button) { return down[button]; }
        public static bool GetMouseButtonUp(int button) { return up[button]; }
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0; }

        internal static void SetButton(int button, bool pressed)
        {
            if (held[button] == pressed) return;
            held[button] = pressed;
            if (pressed) down[button] = true; else up[button] = true;
        }
        internal static void EndFrame()
        {
            keysDown.Clear(); axes.Clear();
            Array.Clear(down); Array.Clear(up);
        }
        internal static void Reset()
        {
            EndFrame();
            Array.Clear(held);
            mousePositionValue = Vector3.zero;
            touches = new Touch[0];
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Reports the memory the .NET garbage collector may use, in MB, rather than the system
        /// memory Unity reports.
        /// </summary>
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        // Stable for this machine and user.
        public static string deviceUniqueIdentifier
        {
            // The lowercase hex of a SHA-1 of machine and user name, 40 characters long, unlike
            // Unity, which takes the identifier from the device.
            get { return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant(); }
        }
    }

    // Log output goes to standard error, so that standard output stays the Player's screen.
    public static class Debug
    {
        public static bool developerConsoleVisible { get; set; }
        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        internal static void LogException(Exception exception) { Write("Exception: ", exception); }
        /// <summary>
        /// Both draw nothing here, while in Unity they draw lines in the editor's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        static void Write(string prefix, object message) { Console.Error.WriteLine(prefix + message); }
    }

    /// <summary>
    /// Empty here, unlike Unity's Random, which offers Range, value and other members.
    /// </summary>
    public static class Random { }
}
