/*
 * Stand-in for Unity's player services: Application (an Android player whose data folder is a
 * setting; OpenURL is printed), Debug (standard output and the registered log callback), Time,
 * PlayerPrefs (kept in a file under persistentDataPath), WWW over real HTTP, GUILayout labels for
 * the screen's text and ScreenCapture, which writes a blank placeholder picture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, Android }
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        internal static LogCallback logCallback;
        /// <summary>
        /// Fixed to Android, and isEditor below to false, on any machine; Unity reports the
        /// platform actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static string persistentDataPath { get; internal set; }
        public static string dataPath { get; internal set; }
        public static string streamingAssetsPath => dataPath + "!assets";
        public static int targetFrameRate = -1;
        /// <summary>
        /// Only prints the address; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[OpenURL] " + url);
        public static void RegisterLogCallback(LogCallback handler) => logCallback = handler;
    }

    public static class Debug
    {
        static readonly object gate = new object();
        static void Write(object message, LogType type)
        {
            lock (gate)
            {
                Console.WriteLine(type == LogType.Log ? message : type + ": " + message);
                // The callback always gets an empty stack trace, where Unity passes the real one.
                Application.logCallback?.Invoke(message?.ToString(), "", type);
            }
        }
        public static void Log(object message) => Write(message, LogType.Log);
        public static void LogError(object message) => Write(message, LogType.Error);
        public static void LogException(Exception e) => Write(e.GetType().Name + ": " + e.Message + "\n " + e.StackTrace?.Split('\n')[0], LogType.Exception);
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class PlayerPrefs
    {
        static string loadedFrom;
        static Dictionary<string, string> values = new Dictionary<string, string>();

        static Dictionary<string, string> Values()
        {
            string file = Path.Combine(Application.persistentDataPath, "playerprefs.txt");
            if (loadedFrom != file)
            {
                loadedFrom = file;
                values = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
            }
            return values;
        }

        static void Set(string key, object value)
        {
            Values()[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
            // Rewrites the whole file on every set and DeleteKey; Unity keeps changes in memory
            // until PlayerPrefs.Save or quit.
            Save();
        }

        static void Save() => File.WriteAllLines(loadedFrom, values.Select(p => p.Key + "\t" + p.Value));

        static string Get(string key) => Values().TryGetValue(key, out string v) ? v : null;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key) => int.TryParse(Get(key), out int v) ? v : 0;
        public static float GetFloat(string key) => float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : 0;
        public static string GetString(string key) => Get(key) ?? "";
        public static void DeleteKey(string key)
        {
            Values().Remove(key);
            Save();
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        public byte[] bytes { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }

        public WWW(string url)
        {
            Task.Run(async () =>
            {
                try { bytes = await client.GetByteArrayAsync(url); }
                catch (Exception e) { error = e.Message; }
                isDone = true;
            });
        }

        public Texture2D texture => new Texture2D(1, 1) { bytes = bytes };
        public override bool keepWaiting => !isDone;
        /// <summary>
        /// Empty here; Unity's Dispose stops a download still in progress.
        /// </summary>
        public void Dispose() { }
    }

    public static class GUILayout
    {
        /// <summary>
        /// Returns the position unchanged and draws nothing; Label only records its text in
        /// EngineHost.guiLabels rather than drawing it.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition) => scrollPosition;
        public static void Label(string text) => EngineHost.guiLabels.Add(text);
        public static void EndScrollView() { }
    }

    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename) =>
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename), Convert.FromBase64String(AssetText.BlankPicture));
    }
}
