// Stand-ins for Unity's Application, Debug, Screen and PlayerPrefs (the Unity engine is not on this
// machine). PlayerPrefs are kept in a file under Application.persistentDataPath, which the environment
// variable PERSISTENT_DATA_PATH (or a test) points elsewhere, so that saves last from one run to the next.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }

    public static class Application
    {
        /// <summary>Stand-in only: whether the game asked to quit.</summary>
        public static bool quitRequested { get; internal set; }
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// English is a fixed default that can be set in this stub, while Unity's is read-only and
        /// reports the operating system's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string persistentDataPath { get; set; } =
            Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "peldador");
        /// <summary>The last address OpenURL was asked to open (stand-in only: nothing is opened).</summary>
        public static string lastOpenedURL { get; private set; }
        public static void OpenURL(string url) { lastOpenedURL = url; Debug.Log("OpenURL " + url); }
        /// <summary>
        /// The program goes on running after Quit here: only the flag is set and the prefs are
        /// saved, while Unity ends the player.
        /// </summary>
        public static void Quit() { quitRequested = true; PlayerPrefs.Save(); }
    }

    public static class Debug
    {
        /// <summary>Stand-in only: every exception a script threw and the engine caught.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception exception) { Exceptions.Add(exception); Console.Error.WriteLine("Exception: " + exception); }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed size that can be set in this stub, while Unity's width and height are read-only
        /// and report the real screen or window.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static int sleepTimeout { get; set; }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, object> sValues;
        private static string sLoadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, object> Values
        {
            get {
                // Pointing persistentDataPath elsewhere drops values not yet saved and reads the
                // file there, which cannot happen in Unity, whose path is read-only.
                if (sValues == null || sLoadedFrom != FilePath) {
                    sLoadedFrom = FilePath;
                    sValues = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                        foreach (var e in JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)))
                            sValues[e.Key] = e.Value is long l ? (object)(int)l : e.Value is double d ? (object)(float)d : e.Value;
                }
                return sValues;
            }
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            var stored = new Dictionary<string, object>();
            foreach (var e in Values) stored[e.Key] = e.Value is float f ? (object)(double)f : e.Value;
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(stored, new JsonSerializerSettings { FloatFormatHandling = FloatFormatHandling.String }));
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value;
    }
}
