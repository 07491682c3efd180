// Stand-in for UnityEngine.SystemInfo, Screen and SleepTimeout: a phone described by settings.
using System;
using System.IO;

namespace UnityEngine
{
    public static class SystemInfo
    {
        /// <summary>A stable id kept in a file under Application.persistentDataPath.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "deviceUniqueIdentifier");
                if (!File.Exists(path))
                {
                    File.WriteAllText(path, Guid.NewGuid().ToString("N"));
                }
                return File.ReadAllText(path).Trim();
            }
        }

        public static string deviceModel
        {
            get { return "Stand-in Phone"; }
        }

        public static string deviceName
        {
            get { return Environment.MachineName; }
        }

        public static string operatingSystem
        {
            get { return "Android OS 10 / API-29"; }
        }

        public static int systemMemorySize
        {
            get { return 4096; }
        }

        public static int graphicsMemorySize
        {
            get { return 1024; }
        }

        public static int processorCount
        {
            get { return Environment.ProcessorCount; }
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5
    }

    public static class Screen
    {
        /// <summary>Setting CTT_SCREEN_WIDTH, default 1080.</summary>
        public static int width
        {
            get { return Setting("CTT_SCREEN_WIDTH", 1080); }
        }

        /// <summary>Setting CTT_SCREEN_HEIGHT, default 1920.</summary>
        public static int height
        {
            get { return Setting("CTT_SCREEN_HEIGHT", 1920); }
        }

        public static float dpi
        {
            get { return 420f; }
        }

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;

        public static Rect safeArea
        {
            get { return new Rect(0f, 0f, width, height); }
        }

        private static int Setting(string name, int defaultValue)
        {
            return int.TryParse(Environment.GetEnvironmentVariable(name), out int value) ? value : defaultValue;
        }
    }
}
