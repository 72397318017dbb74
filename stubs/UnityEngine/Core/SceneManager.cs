// Stand-in for UnityEngine.SceneManagement: LoadScene destroys the scene's roots (not those kept by
// DontDestroyOnLoad) at the end of the frame and builds the named scene from the host's table.
using System;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { }

    public struct Scene { }

    public static class SceneManager
    {
        static string s_pending;

        /// <summary>Set by the host: builds the named scene's root objects.</summary>
        public static Action<string> SceneBuilder;

        public static void LoadScene(string sceneName) { s_pending = sceneName; }

        /// <summary>Loads a scene now (the host's first scene).</summary>
        public static void LoadNow(string sceneName)
        {
            Engine.DestroyScene();
            SceneBuilder(sceneName);
        }

        internal static void FinishPendingLoad()
        {
            if (s_pending == null) return;
            string name = s_pending;
            s_pending = null;
            LoadNow(name);
        }
    }
}
