// Stand-in for UnityEngine.Application and the platform enums it reports.
using System;
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Dutch = 9, English = 10, French = 14, German = 15, Italian = 21, Portuguese = 28, Russian = 30, Spanish = 34, Swedish = 35
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Setting CTT_PERSISTENT_DATA_PATH; default: CityTransportTycoon under the system temp folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("CTT_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Path.GetTempPath(), "CityTransportTycoon");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static SystemLanguage systemLanguage
        {
            get { return SystemLanguage.English; }
        }

        public static string version
        {
            get { return "1.0.0"; }
        }

        public static event LogCallback logMessageReceived;

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        /// <summary>Logs, sends OnApplicationQuit and writes PlayerPrefs, as the engine does on quitting; the process keeps running for the host.</summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.BroadcastApplication("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }
}
