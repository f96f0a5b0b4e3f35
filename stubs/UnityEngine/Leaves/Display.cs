// Stand-in for Unity's display settings: Screen, Resolution, FullScreenMode, QualitySettings (no real window; values are kept).
// As Unity does, the chosen resolution and quality level are kept between runs (here in the PlayerPrefs file) and read back at start.
using System;

namespace UnityEngine
{
    public enum FullScreenMode
    {
        ExclusiveFullScreen = 0,
        FullScreenWindow = 1,
        MaximizedWindow = 2,
        Windowed = 3
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class Screen
    {
        private static readonly Resolution[] Supported =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 }
        };

        private const string WidthKey = "Screenmanager Resolution Width", HeightKey = "Screenmanager Resolution Height";
        private static Resolution _current = Stored();
        private static FullScreenMode _mode = FullScreenMode.FullScreenWindow;

        public static int width => _current.width;
        public static int height => _current.height;

        // A new array on each call, like Unity.
        public static Resolution[] resolutions => (Resolution[])Supported.Clone();

        public static Resolution currentResolution => _current;

        public static FullScreenMode fullScreenMode
        {
            get => _mode;
            set => _mode = value;
        }

        public static bool fullScreen
        {
            get => _mode != FullScreenMode.Windowed;
            set => _mode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed;
        }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            if (width <= 0 || height <= 0)
            {
                return;
            }
            _current = new Resolution { width = width, height = height, refreshRate = _current.refreshRate };
            _mode = fullscreenMode;
            PlayerPrefs.SetInt(WidthKey, width);
            PlayerPrefs.SetInt(HeightKey, height);
        }

        // What a new process starts with: the kept resolution, else the largest.
        private static Resolution Stored()
        {
            Resolution largest = Supported[Supported.Length - 1];
            return new Resolution { width = PlayerPrefs.GetInt(WidthKey, largest.width), height = PlayerPrefs.GetInt(HeightKey, largest.height),
                refreshRate = largest.refreshRate };
        }

        internal static void Reset() => _current = Stored();

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            SetResolution(width, height, fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed);
        }
    }

    public static class QualitySettings
    {
        private static readonly string[] Levels = { "Low", "Medium", "High" };
        private const string LevelKey = "UnityGraphicsQuality";
        private static int _level = Stored();
        private static int _vSyncCount = 1;

        public static string[] names => (string[])Levels.Clone();

        public static int GetQualityLevel() => _level;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            _level = Math.Clamp(index, 0, Levels.Length - 1);
            PlayerPrefs.SetInt(LevelKey, _level);
        }

        // What a new process starts with: the kept level, else the highest.
        private static int Stored() => PlayerPrefs.GetInt(LevelKey, Levels.Length - 1);

        internal static void Reset() => _level = Stored();

        // 0 = no vsync, 1..4 = wait for that many vertical blanks.
        public static int vSyncCount
        {
            get => _vSyncCount;
            set => _vSyncCount = Math.Clamp(value, 0, 4);
        }
    }
}
