// Stand-in for UnityEngine.Application: what the game sets and reads of the player. The data folder is a setting
// (Application.persistentDataPath, or the environment variable GAME_DATA_PATH); Quit ends the headless run.
using System;
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage { ChineseSimplified, ChineseTraditional, Dutch, English, Finnish, French, German, Indonesian, Italian, Japanese, Korean, Russian, Spanish, Vietnamese, Unknown }

    public static class Application
    {
        static string dataPath;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    persistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "DoWhatYouCan");
                }
                return dataPath;
            }
            set
            {
                dataPath = value;
                Directory.CreateDirectory(value);
                PlayerPrefs.Reload();
            }
        }
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static int targetFrameRate = -1;

        public static void Quit() { Headless.quitRequested = true; }

        internal static void Raise(string text, LogType type)
        {
            logMessageReceived?.Invoke(text, "", type);
        }
    }
}
