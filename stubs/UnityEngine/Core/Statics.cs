// Stand-in for Unity's static services: Camera, Screen, Time, Input, Application, Debug,
// Caching and the yield instructions. Settings come from environment variables.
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
        public float depth { get; set; }

        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.CompareTag("MainCamera")); }
        }

        /// <summary>
        /// Unity projects through the camera's view, but here one world unit is one pixel and the
        /// camera position sits at the screen centre, ignoring orthographicSize. For example, a
        /// camera at (0,0) and world point (10,20) on a 1080x1920 screen gives (550,980).
        /// </summary>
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
    }

    public enum ScreenOrientation { Portrait = 1 }

    public static class Screen
    {
        /// <summary>
        /// These can be set here, while Unity's screen size is read-only.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static Rect safeArea { get; set; } = new Rect(0, 0, 1080, 1920);
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        internal static bool s_down, s_held, s_up;
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Only button 0 can ever read as pressed here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_down; }
        public static bool GetMouseButton(int button) { return button == 0 && s_held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_up; }

        /// <summary>Host side: press at a screen point this frame, release a later frame.</summary>
        public static void StandInPress(Vector2 screenPoint) { mousePosition = new Vector3(screenPoint.x, screenPoint.y, 0); s_down = true; s_held = true; }
        public static void StandInRelease() { s_up = true; s_held = false; }
        internal static void EndFrame() { s_down = false; s_up = false; }
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }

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

        /// <summary>
        /// This value is fixed here, whereas Unity reports the device's actual connection.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// <summary>
        /// This only prints the address, where Unity would open it.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }
        public static void Quit() { Engine.QuitRequested = true; Console.WriteLine("[Quit]"); }
    }

    public interface ILogger { bool logEnabled { get; set; } }

    public static class Debug
    {
        sealed class Logger : ILogger { public bool logEnabled { get; set; } = true; }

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
        public static void LogWarning(object message) { Write("[Warning] ", message); }
        public static void LogError(object message) { Write("[Error] ", message); }
        public static void LogException(Exception exception) { Write("[Exception] ", exception); }
        /// <summary>
        /// This does nothing here; in Unity it pauses the editor.
        /// </summary>
        public static void Break() { }
    }

    public struct LayerMask
    {
        /// <summary>The project's layers: Default, UI and Nurie; any other name is -1.</summary>
        public static int NameToLayer(string layerName) { return layerName == "Default" ? 0 : layerName == "UI" ? 5 : layerName == "Nurie" ? 8 : -1; }
    }

    public static class Caching
    {
        /// <summary>
        /// This returns true without clearing anything.
        /// </summary>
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


    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        internal void Finish() { isDone = true; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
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
