// Stand-in for the Unity engine's static services: Time, Application, Debug, Resources, TextAsset,
// PlayerPrefs, Screen and SystemInfo. Plain: they keep state and print to the console.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static int frameCount { get; internal set; }

        internal static void BeginFrame(float unscaled)
        {
            frameCount++;
            unscaledDeltaTime = unscaled;
            // Here realtimeSinceStartup advances only by the simulated frame length, whereas
            // Unity's follows wall-clock time.
            realtimeSinceStartup += unscaled;
            deltaTime = unscaled * timeScale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
        }
        internal static void ResetClock()
        {
            time = deltaTime = realtimeSinceStartup = timeSinceLevelLoad = unscaledDeltaTime = 0f;
            frameCount = 0; timeScale = 1f; fixedDeltaTime = 0.02f;
        }
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";
        public static bool runInBackground { get; set; } = true;
        public static bool isEditor { get { return false; } }
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(Engine.PersistentDataPath); return Engine.PersistentDataPath; }
        }

        public static void LoadLevel(string name) { Debug.Log("Application.LoadLevel(\"" + name + "\")"); Engine.RequestScene(name); }
        public static void LoadLevel(int index) { LoadLevel(Engine.BuildScenes[index]); }
        public static void Quit()
        {
            Debug.Log("Application.Quit()");
            Engine.QuitRequested = true;
            foreach (MonoBehaviour m in Object.FindObjectsOfTypeAll(typeof(MonoBehaviour)).Cast<MonoBehaviour>()) Engine.Call(m, "OnApplicationQuit");
        }
        /// <summary>
        /// This stub only logs the call and writes no image file, unlike Unity, which saves a
        /// screenshot.
        /// </summary>
        public static void CaptureScreenshot(string filename) { Debug.Log("Application.CaptureScreenshot(\"" + filename + "\")"); }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        /// <summary>Stand-in only: each message logged, for the host and the tests.</summary>
        public static event Action<LogType, string> Logged;
        /// <summary>
        /// Always true here, whereas in Unity it is true only in the editor and in development
        /// builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Logged?.Invoke(type, text);
            if (Quiet) return;
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
        }
        /// <summary>Stand-in only: when set, messages are not printed.</summary>
        public static bool Quiet;
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogException(Exception exception)
        {
            string where = exception.StackTrace == null ? "" : exception.StackTrace.Split('\n')[0].Trim();
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message + " " + where);
        }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public class TextAsset : Object
    {
        byte[] _bytes = new byte[0];
        public TextAsset() { }
        /// <summary>Stand-in only: an asset holding the given file's bytes, named after the file.</summary>
        public TextAsset(string path) { _bytes = File.ReadAllBytes(path); name = Path.GetFileNameWithoutExtension(path); }
        public string text { get { return Encoding.UTF8.GetString(_bytes); } }
        public byte[] bytes { get { return _bytes; } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        /// <summary>Stand-in only: assets that the host registers under a Resources path.</summary>
        public static readonly Dictionary<string, Object> Registered = new Dictionary<string, Object>();
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (Registered.TryGetValue(path, out Object o) && systemTypeInstance.IsInstanceOfType(o)) return o;
            // Only text assets are found on disk. Any other type gives null unless it is
            // registered, whereas Unity loads every asset type from Resources.
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            string dir = Path.Combine(Engine.ResourcesPath, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault();
            return file == null ? null : new TextAsset(file);
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        /// <summary>
        /// This class has no setter and is not partial, so GetFloat always returns defaultValue.
        /// Unity's PlayerPrefs keep stored values on disk between runs.
        /// </summary>
        public static float GetFloat(string key, float defaultValue) { return _values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static void DeleteAll() { _values.Clear(); }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; }
        /// <summary>
        /// The refresh rate is fixed at 60 Hz here, whereas Unity reports the display's own rate.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Fixed at true in this stub, whereas Unity reports what the graphics device supports.
        /// </summary>
        public static bool supportsImageEffects { get { return true; } }
    }
}
