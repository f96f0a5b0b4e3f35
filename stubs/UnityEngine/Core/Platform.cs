// Stand-in for Unity's platform services: Time, Debug, Application, PlayerPrefs, Input, KeyCode and Cursor.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        static double gameTime;
        static double unscaledGameTime;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float time => (float)gameTime;
        public static double timeAsDouble => gameTime;
        public static float unscaledTime => (float)unscaledGameTime;
        // The host's clock: unscaled frame time (Engine.Run keeps it on the wall clock).
        public static float realtimeSinceStartup => (float)unscaledGameTime;
        public static double realtimeSinceStartupAsDouble => unscaledGameTime;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            // The scaled delta is used without a cap, whereas Unity limits deltaTime to
            // Time.maximumDeltaTime, so one long host step moves game time further here than it
            // would in Unity.
            deltaTime = dt * timeScale;
            gameTime += deltaTime;
            unscaledGameTime += dt;
        }

        internal static void ResetTime()
        {
            gameTime = 0;
            unscaledGameTime = 0;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4,
    }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, Text(message), "");
        /// <summary>
        /// The context object is dropped here, whereas Unity uses it to highlight that object when
        /// the console entry is selected in the Editor.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Write(LogType.Warning, Text(message), "");
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Write(LogType.Error, Text(message), "");
        public static void LogError(object message, Object context) => LogError(message);

        public static void LogException(Exception exception)
        {
            string trace = exception.StackTrace ?? "";
            string first = trace.Split('\n')[0].Trim();
            Write(LogType.Exception, exception.GetType().FullName + ": " + exception.Message + (first.Length > 0 ? " (" + first + ")" : ""), trace);
        }

        public static void LogException(Exception exception, Object context) => LogException(exception);

        /// <summary>
        /// Both Assert overloads run in every build here, whereas Unity marks Debug.Assert
        /// conditional on UNITY_ASSERTIONS, so its calls are removed from builds without that
        /// symbol.
        /// </summary>
        public static void Assert(bool condition)
        {
            if (!condition)
            {
                Write(LogType.Assert, "Assertion failed", "");
            }
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
            {
                Write(LogType.Assert, Text(message), "");
            }
        }

        static string Text(object message) => message == null ? "Null" : message.ToString();

        static void Write(LogType type, string message, string stackTrace)
        {
            string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "[Warning] " : "[Error] ";
            Console.Out.WriteLine(prefix + message);
            Application.RaiseLog(message, stackTrace, type);
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        LinuxPlayer = 13,
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        // Stand-in's own: set by Quit so the host's loop ends.
        public static bool QuitRequested { get; set; }

        // Stand-in's own: every URL passed to OpenURL.
        public static List<string> OpenedUrls { get; } = new List<string>();

        public static string version { get; } = ReadVersion();
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        /// <summary>
        /// This property is writable here, whereas Unity's persistentDataPath is read-only.
        /// </summary>
        public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "PersistentData");
        public static string dataPath => AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
        public static bool isBatchMode { get; set; }
        /// <summary>
        /// This is always true here, whereas Unity gives false in the Editor outside Play mode.
        /// </summary>
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;

        public static RuntimePlatform platform =>
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

        /// <summary>
        /// The version comes from the assembly's GameVersion metadata, or is empty if that is
        /// absent, whereas Unity takes it from the Player Settings.
        /// </summary>
        static string ReadVersion()
        {
            foreach (AssemblyMetadataAttribute a in typeof(Application).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>())
            {
                if (a.Key == "GameVersion")
                {
                    return a.Value ?? "";
                }
            }
            return "";
        }

        /// <summary>
        /// This only flags the host loop and logs, whereas Unity's Quit ends the player.
        /// </summary>
        public static void Quit()
        {
            QuitRequested = true;
            Debug.Log("Application.Quit");
        }

        /// <summary>
        /// The URL is only recorded and logged, whereas Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Debug.Log("OpenURL: " + url);
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }

    // Typed key/value settings kept in a text file (one "type<TAB>key<TAB>value" line each).
    public static class PlayerPrefs
    {
        static readonly object gate = new object();
        static Dictionary<string, object> values;
        static string filePath = Path.Combine(AppContext.BaseDirectory, "playerprefs.txt");

        // Stand-in's own: where the settings live; setting it reloads from the new file on next use.
        public static string FilePath
        {
            get { return filePath; }
            set
            {
                lock (gate)
                {
                    filePath = value;
                    values = null;
                }
            }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(filePath))
                    {
                        foreach (string line in File.ReadAllLines(filePath))
                        {
                            string[] parts = line.Split('\t');
                            if (parts.Length == 3)
                            {
                                string key = Unescape(parts[1]);
                                string raw = Unescape(parts[2]);
                                values[key] = parts[0] == "i" ? int.Parse(raw, CultureInfo.InvariantCulture)
                                    : parts[0] == "f" ? float.Parse(raw, CultureInfo.InvariantCulture) : (object)raw;
                            }
                        }
                    }
                }
                return values;
            }
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }

        static T Get<T>(string key, T defaultValue)
        {
            lock (gate)
            {
                return Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
            }
        }

        /// <summary>
        /// Every set rewrites the whole file at once, whereas Unity keeps changes in memory until
        /// Save is called or the application quits.
        /// </summary>
        static void Put(string key, object value)
        {
            lock (gate)
            {
                Values[key] = value;
                Save();
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Put(key, value);
        public static void SetFloat(string key, float value) => Put(key, value);
        public static void SetString(string key, string value) => Put(key, value ?? "");

        public static bool HasKey(string key)
        {
            lock (gate)
            {
                return Values.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (gate)
            {
                Values.Remove(key);
                Save();
            }
        }

        public static void DeleteAll()
        {
            lock (gate)
            {
                Values.Clear();
                Save();
            }
        }

        public static void Save()
        {
            lock (gate)
            {
                var sb = new StringBuilder();
                foreach (KeyValuePair<string, object> pair in Values)
                {
                    string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                    string text = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                    sb.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(text)).Append('\n');
                }
                string dir = Path.GetDirectoryName(filePath);
                if (!string.IsNullOrEmpty(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                File.WriteAllText(filePath, sb.ToString());
            }
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Minus = 45,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Equals = 61,
        BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Tilde = 126,
        Delete = 127,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Insert = 277,
        Home = 278,
        End = 279,
        PageUp = 280,
        PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        CapsLock = 301,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
    }

    // Key and button state for the frame; the host feeds it with PressKey/SetKey/ClickMouse/SetAxis.
    public static class Input
    {
        static readonly object gate = new object();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static HashSet<KeyCode> current = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();
        static HashSet<KeyCode> up = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        public static bool GetKey(KeyCode key) => current.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        /// <summary>
        /// An axis the host never set gives 0 here, whereas Unity throws an ArgumentException for
        /// an axis that is not set up in the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            lock (gate)
            {
                return axes.TryGetValue(axisName, out float v) ? v : 0f;
            }
        }

        /// <summary>
        /// This returns the same value as GetAxis here, whereas in Unity GetAxis smooths key and
        /// joystick axes using their gravity and sensitivity settings and GetAxisRaw does not.
        /// </summary>
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);

        // Stand-in's own: down on the coming frame, held for that frame, up on the one after.
        public static void PressKey(KeyCode key)
        {
            lock (gate)
            {
                pressed.Add(key);
            }
        }

        public static void SetKey(KeyCode key, bool isHeld)
        {
            lock (gate)
            {
                if (isHeld)
                {
                    held.Add(key);
                }
                else
                {
                    held.Remove(key);
                }
            }
        }

        public static void ClickMouse(int button) => PressKey(KeyCode.Mouse0 + button);
        public static void SetMouseButton(int button, bool isHeld) => SetKey(KeyCode.Mouse0 + button, isHeld);

        public static void SetAxis(string axisName, float value)
        {
            lock (gate)
            {
                axes[axisName] = value;
            }
        }

        public static void Clear()
        {
            lock (gate)
            {
                held.Clear();
                pressed.Clear();
                axes.Clear();
                current = new HashSet<KeyCode>();
                down = new HashSet<KeyCode>();
                up = new HashSet<KeyCode>();
                mousePosition = Vector3.zero;
            }
        }

        // Computes this frame's held keys and down/up edges from what the host set since the last frame.
        internal static void BeginFrame()
        {
            lock (gate)
            {
                var now = new HashSet<KeyCode>(held);
                now.UnionWith(pressed);
                var newDown = new HashSet<KeyCode>(now);
                newDown.ExceptWith(current);
                newDown.UnionWith(pressed);
                var newUp = new HashSet<KeyCode>(current);
                newUp.ExceptWith(now);
                pressed.Clear();
                current = now;
                down = newDown;
                up = newUp;
            }
        }
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined,
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; } = CursorLockMode.None;
    }
}
