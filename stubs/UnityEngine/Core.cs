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
        public static float unscaledTime { get { return realtimeSinceStartup; } }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedTime { get { return time; } }
        public static int frameCount { get; internal set; }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;

        internal static void BeginFrame(float unscaled)
        {
            frameCount++;
            unscaledDeltaTime = unscaled;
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

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum SystemLanguage { English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Portuguese = 28, Russian = 30, Spanish = 34, Unknown = 42 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";
        public static int loadedLevel { get { return Engine.BuildScenes.IndexOf(loadedLevelName); } }
        public static int levelCount { get { return Engine.BuildScenes.Count; } }
        public static bool isLoadingLevel { get { return false; } }
        public static bool runInBackground { get; set; } = true;
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string unityVersion { get { return "4.6.0"; } }
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string temporaryCachePath { get { return Path.GetTempPath(); } }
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
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL(\"" + url + "\")"); }
        public static void CaptureScreenshot(string filename) { Debug.Log("Application.CaptureScreenshot(\"" + filename + "\")"); }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        /// <summary>Stand-in only: each message logged, for the host and the tests.</summary>
        public static event Action<LogType, string> Logged;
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
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogException(Exception exception)
        {
            string where = exception.StackTrace == null ? "" : exception.StackTrace.Split('\n')[0].Trim();
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message + " " + where);
        }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void Break() { }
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

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (Registered.TryGetValue(path, out Object o) && systemTypeInstance.IsInstanceOfType(o)) return o;
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            string dir = Path.Combine(Engine.ResourcesPath, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault();
            return file == null ? null : new TextAsset(file);
        }
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            return Registered.Where(p => p.Key.StartsWith(path) && systemTypeInstance.IsInstanceOfType(p.Value)).Select(p => p.Value).ToArray();
        }
        public static void UnloadUnusedAssets() { }
        public static void UnloadAsset(Object assetToUnload) { }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return _values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return _values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return _values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { _values[key] = value; }
        public static void SetFloat(string key, float value) { _values[key] = value; }
        public static void SetString(string key, string value) { _values[key] = value; }
        public static bool HasKey(string key) { return _values.ContainsKey(key); }
        public static void DeleteKey(string key) { _values.Remove(key); }
        public static void DeleteAll() { _values.Clear(); }
        public static void Save() { }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; }
        public static float dpi { get { return 96f; } }
        public static int sleepTimeout { get; set; }
        public static bool lockCursor { get; set; }
        public static bool showCursor { get; set; } = true;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
        public static Resolution[] resolutions
        {
            get { return new[] { new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 } }; }
        }
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        public static void SetResolution(int w, int h, bool full, int preferredRefreshRate) { SetResolution(w, h, full); }
    }

    public static class SystemInfo
    {
        public static bool supportsImageEffects { get { return true; } }
        public static bool supportsRenderTextures { get { return true; } }
        public static string deviceUniqueIdentifier { get { return "stand-in-device"; } }
        public static string deviceModel { get { return "stand-in"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }
}
