// Stand-in for UnityEngine.SceneManagement: LoadScene destroys the scene's roots (not those kept by
// DontDestroyOnLoad) at the end of the frame, builds the named scene from the host's table, then
// raises sceneLoaded.
using System;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded { get { return name != null; } }
        public bool IsValid() { return name != null; }
    }

    public static class SceneManager
    {
        static Scene s_active;
        static string s_pending;
        static AsyncOperation s_pendingOp;

        /// <summary>Set by the host: builds the named scene's root objects.</summary>
        public static Action<string> SceneBuilder;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        public static Scene GetActiveScene() { return s_active; }
        public static int sceneCount { get { return 1; } }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { s_pending = sceneName; }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(((StatusNames)sceneBuildIndex).ToString()); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            s_pending = sceneName;
            s_pendingOp = new AsyncOperation();
            return s_pendingOp;
        }

        enum StatusNames { Title, SelectStage, Game, Tutorial }

        /// <summary>Loads a scene now (the host's first scene).</summary>
        public static void LoadNow(string sceneName)
        {
            Scene old = s_active;
            Engine.DestroyScene();
            if (old.name != null) sceneUnloaded?.Invoke(old);
            s_active = new Scene { name = sceneName, buildIndex = (int)Enum.Parse(typeof(StatusNames), sceneName) };
            SceneBuilder(sceneName);
            sceneLoaded?.Invoke(s_active, LoadSceneMode.Single);
        }

        internal static void FinishPendingLoad()
        {
            if (s_pending == null) return;
            string name = s_pending;
            AsyncOperation op = s_pendingOp;
            s_pending = null;
            s_pendingOp = null;
            LoadNow(name);
            op?.Finish();
        }
    }
}
