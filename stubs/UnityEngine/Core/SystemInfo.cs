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

        /// <summary>
        /// These are fixed values in this stub, unlike Unity, which reports the running device's
        /// model, its OS and its memory in megabytes.
        /// </summary>
        public static string deviceModel
        {
            get { return "Stand-in Phone"; }
        }

        public static string operatingSystem
        {
            get { return "Android OS 10 / API-29"; }
        }

        public static int systemMemorySize
        {
            get { return 4096; }
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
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

        /// <summary>
        /// In this stub the value is only stored, while Unity also applies it to the device's
        /// screen dimming.
        /// </summary>
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        private static int Setting(string name, int defaultValue)
        {
            return int.TryParse(Environment.GetEnvironmentVariable(name), out int value) ? value : defaultValue;
        }
    }
}
