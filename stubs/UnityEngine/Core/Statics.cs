// Stand-in for Unity's static services: Camera, Screen, Time, Input, Application, Debug,
// PlayerPrefs, Caching and the yield instructions. Settings come from environment variables.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 960;
        public bool orthographic { get; set; } = true;
        public float fieldOfView { get; set; } = 60;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; }
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.CompareTag("MainCamera")); }
        }

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        internal static Vector3 ToScreen(Camera cam, Vector3 world)
        {
            Vector3 c = cam ? cam.transform.position : Vector3.zero;
            return new Vector3(world.x - c.x + Screen.width / 2f, world.y - c.y + Screen.height / 2f, world.z - c.z);
        }

        internal static Vector3 ToWorld(Camera cam, Vector3 screen)
        {
            Vector3 c = cam ? cam.transform.position : Vector3.zero;
            return new Vector3(screen.x - Screen.width / 2f + c.x, screen.y - Screen.height / 2f + c.y, screen.z + c.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ToScreen(this, position); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ToWorld(this, position); }
        public void Render() { }
    }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static Rect safeArea { get; set; } = new Rect(0, 0, 1080, 1920);
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
    }

    public class Display
    {
        public static Display[] displays { get; } = { new Display() };
        public static Display main { get { return displays[0]; } }
        public int systemWidth { get { return Screen.width; } }
        public int systemHeight { get { return Screen.height; } }
        public int renderingWidth { get { return Screen.width; } }
        public int renderingHeight { get { return Screen.height; } }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get { return time; } }
        public static float unscaledDeltaTime { get { return deltaTime; } }
        public static float timeSinceLevelLoad { get { return time - Engine.LevelLoadTime; } }
        public static float realtimeSinceStartup { get { return (float)Engine.Clock.Elapsed.TotalSeconds; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch { public Vector2 position; public TouchPhase phase; public int fingerId; }

    public static class Input
    {
        internal static bool s_down, s_held, s_up;
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_down; }
        public static bool GetMouseButton(int button) { return button == 0 && s_held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_up; }

        /// <summary>Host side: press at a screen point this frame, release a later frame.</summary>
        public static void StandInPress(Vector2 screenPoint) { mousePosition = new Vector3(screenPoint.x, screenPoint.y, 0); s_down = true; s_held = true; }
        public static void StandInRelease() { s_up = true; s_held = false; }
        internal static void EndFrame() { s_down = false; s_up = false; }
    }

    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage { Japanese = 22 }

    public static class Application
    {
        /// <summary>NURIE_DEVICE_DIR, else .data/device under the current folder (read on each use).</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("NURIE_DEVICE_DIR");
                string path = Path.GetFullPath(string.IsNullOrEmpty(dir) ? Path.Combine(".data", "device") : dir);
                Directory.CreateDirectory(path);
                return path;
            }
        }


        public static string version
        {
            get { string v = Environment.GetEnvironmentVariable("NURIE_APP_VERSION"); return string.IsNullOrEmpty(v) ? "1.0.0" : v; }
        }

        public static string identifier { get { return "com.example.nuriepuzzle"; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isPlaying { get { return true; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }
        public static void Quit() { Engine.QuitRequested = true; Console.WriteLine("[Quit]"); }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public interface ILogger { bool logEnabled { get; set; } LogType filterLogType { get; set; } }

    public static class Debug
    {
        sealed class Logger : ILogger { public bool logEnabled { get; set; } = true; public LogType filterLogType { get; set; } = LogType.Log; }

        static readonly object s_lock = new object();
        public static ILogger unityLogger { get; } = new Logger();

        /// <summary>Where Debug output goes: NURIE_LOG, else .data/unity.log (never the command output).</summary>
        internal static void Write(string kind, object message)
        {
            if (!unityLogger.logEnabled) return;
            string path = Environment.GetEnvironmentVariable("NURIE_LOG");
            if (string.IsNullOrEmpty(path)) path = Path.Combine(".data", "unity.log");
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            lock (s_lock) File.AppendAllText(path, kind + message + Environment.NewLine);
        }

        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("[Warning] ", message); }
        public static void LogWarning(object message, Object context) { Write("[Warning] ", message); }
        public static void LogError(object message) { Write("[Error] ", message); }
        public static void LogError(object message, Object context) { Write("[Error] ", message); }
        public static void LogException(Exception exception) { Write("[Exception] ", exception); }
        public static void Break() { }
        public static void Assert(bool condition) { if (!condition) Write("[Assert] ", "failed"); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> Load()
        {
            string p = Path.Combine(Application.persistentDataPath, "playerprefs.txt");
            var d = new Dictionary<string, string>();
            if (File.Exists(p)) foreach (string line in File.ReadAllLines(p)) { int i = line.IndexOf('\t'); if (i > 0) d[line.Substring(0, i)] = line.Substring(i + 1); }
            return d;
        }

        static void Store(Dictionary<string, string> d)
        {
            File.WriteAllLines(Path.Combine(Application.persistentDataPath, "playerprefs.txt"), d.Select(kv => kv.Key + "\t" + kv.Value));
        }

        static void Set(string key, string value) { var d = Load(); d[key] = value; Store(d); }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { string v; return Load().TryGetValue(key, out v) ? int.Parse(v) : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { string v; return Load().TryGetValue(key, out v) ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { string v; return Load().TryGetValue(key, out v) ? v : defaultValue; }
        public static bool HasKey(string key) { return Load().ContainsKey(key); }
        public static void DeleteKey(string key) { var d = Load(); d.Remove(key); Store(d); }
        public static void DeleteAll() { Store(new Dictionary<string, string>()); }
        public static void Save() { }
    }

    public struct LayerMask
    {
        public int value;
        /// <summary>The project's layers: Default, UI and Nurie; any other name is -1.</summary>
        public static int NameToLayer(string layerName) { return layerName == "Default" ? 0 : layerName == "UI" ? 5 : layerName == "Nurie" ? 8 : -1; }
        public static int GetMask(params string[] layerNames) { int m = 0; foreach (string n in layerNames) m |= 1 << NameToLayer(n); return m; }
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
    }

    public static class Caching
    {
        public static bool ClearCache() { return true; }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : System.Collections.IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }


    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting { get { return !_predicate(); } }
    }


    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get { return isDone ? 1f : 0f; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        internal void Finish() { isDone = true; completed?.Invoke(this); }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal System.Collections.IEnumerator Root;
        internal string MethodName;
        internal readonly Stack<System.Collections.IEnumerator> Stack = new Stack<System.Collections.IEnumerator>();
        internal object Waiting;
        internal float WaitUntilTime;
        internal bool Done;
    }
}

namespace UnityEngine.Android
{
    /// <summary>Runtime permissions: the stand-in device grants every one.</summary>
    public struct Permission
    {
        public const string ExternalStorageWrite = "android.permission.WRITE_EXTERNAL_STORAGE";
        public static bool HasUserAuthorizedPermission(string permission) { return true; }
        public static void RequestUserPermission(string permission) { }
    }
}
