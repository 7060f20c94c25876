// Stands in for the Unity engine (UnityEngine.dll): Application, Screen, Input, Cursor, SystemInfo,
// and Debug.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// The running player. persistentDataPath is ~/.local/share/Rvolution/&lt;productName&gt; unless the
    /// environment variable UNITY_PERSISTENT_DATA_PATH names another folder.
    /// </summary>
    public static class Application
    {
        public static string productName
        {
            // A fixed name, where Unity returns the product name set in the Player settings.
            get { return "Rvolution"; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool runInBackground { get; set; } = true;

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                    path = Path.Combine(home, ".local", "share", "Rvolution", productName);
                }
                // The folder is created on every read before it is returned, and ~/.local/share is
                // used where Unity's Linux player would use ~/.config/unity3d/<company>/<product>.
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>The folder of the running program.</summary>
        public static string dataPath
        {
            // Unity's macOS player gives the Contents folder of the app bundle; here it is the
            // folder of the running assembly, with no trailing separator.
            get { return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar); }
        }

        /// <summary>Where a macOS player keeps its streaming assets: Resources/Data/StreamingAssets under dataPath.</summary>
        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "Resources", "Data", "StreamingAssets"); }
        }

        /// <summary>Scenes are not served by the stand-in: there is only the one the host built.</summary>
        public static int loadedLevel
        {
            get { return 0; }
        }

        /// <summary>Scenes are not served by the stand-in: reloading one is logged and does nothing.</summary>
        public static void LoadLevel(int index)
        {
            Debug.LogWarning("Application.LoadLevel(" + index + "): scenes are not available in the engine stand-in.");
        }

        /// <summary>Asks the loop to end after the current frame.</summary>
        public static void Quit()
        {
            EngineLoop.RequestQuit();
        }

        /// <summary>No browser here: the address is logged.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }
    }

    public enum FullScreenMode
    {
        FullScreenWindow = 1,
        Windowed = 3
    }

    public struct RefreshRate
    {
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public RefreshRate refreshRateRatio { get; set; }
    }

    /// <summary>A fixed 1920x1080 screen.</summary>
    public static class Screen
    {
        private static int _width = 1920;
        private static int _height = 1080;

        public static int width
        {
            get { return _width; }
        }

        public static int height
        {
            get { return _height; }
        }

        public static float dpi
        {
            // Fixed at 96, where Unity reports the display's DPI, or 0 when it cannot tell.
            get { return 96f; }
        }

        public static bool fullScreen { get; set; } = true;

        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;

        public static Resolution currentResolution
        {
            get { return new Resolution { width = 1920, height = 1080 }; }
        }

        /// <summary>
        /// The new size shows in width and height at once, where Unity applies a resolution change
        /// only when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            _width = width;
            _height = height;
            fullScreen = fullscreen;
        }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode, RefreshRate preferredRefreshRate)
        {
            _width = width;
            _height = height;
            fullScreenMode = fullscreenMode;
            fullScreen = fullscreenMode != FullScreenMode.Windowed;
        }
    }

    public enum KeyCode
    {
        Tab = 9,
        Space = 32,
        B = 98,
        V = 118,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        PageUp = 280,
        PageDown = 281,
        F12 = 293
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>No input device: no key, button, axis or touch is ever down.</summary>
    public static class Input
    {
        public static bool anyKey
        {
            get { return false; }
        }

        public static bool anyKeyDown
        {
            get { return false; }
        }

        public static string inputString
        {
            get { return string.Empty; }
        }

        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }

        public static int touchCount
        {
            get { return 0; }
        }

        public static Touch[] touches
        {
            get { return new Touch[0]; }
        }

        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetButton(string buttonName) { return false; }
        public static bool GetButtonDown(string buttonName) { return false; }
        public static float GetAxis(string axisName) { return 0f; }
        public static bool GetMouseButtonDown(int button) { return false; }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class SystemInfo
    {
        public static string operatingSystem
        {
            get { return Environment.OSVersion.VersionString; }
        }

        public static string deviceModel
        {
            // The machine's host name, where Unity reports the device model.
            get { return Environment.MachineName; }
        }
    }

    /// <summary>Thrown by the engine for misuse, as Unity does.</summary>
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }

    /// <summary>Logs to the console: messages to stdout, warnings and errors to stderr.</summary>
    public static class Debug
    {
        private static readonly object Lock = new object();

        /// <summary>
        /// False, as in a release player, unless the environment variable UNITY_DEBUG_BUILD is 1 or true
        /// (a development build).
        /// </summary>
        public static bool isDebugBuild
        {
            get
            {
                string value = Environment.GetEnvironmentVariable("UNITY_DEBUG_BUILD");
                return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
            }
        }

        public static void Log(object message)
        {
            Write(Console.Out, message);
        }

        /// <summary>
        /// The context is ignored; Unity uses it only to select the object in the Editor.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Write(Console.Out, message);
        }

        public static void LogWarning(object message)
        {
            Write(Console.Error, message);
        }

        public static void LogWarning(object message, Object context)
        {
            Write(Console.Error, message);
        }

        public static void LogError(object message)
        {
            Write(Console.Error, message);
        }

        public static void LogError(object message, Object context)
        {
            Write(Console.Error, message);
        }

        public static void LogException(Exception exception)
        {
            Write(Console.Error, exception);
        }

        public static void LogException(Exception exception, Object context)
        {
            Write(Console.Error, exception);
        }

        private static void Write(System.IO.TextWriter writer, object message)
        {
            lock (Lock)
            {
                writer.WriteLine(message == null ? "Null" : message.ToString());
            }
        }
    }
}
