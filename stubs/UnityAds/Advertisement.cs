// Stand-in for Unity Ads (UnityEngine.Advertisements): initialises on the next frame, is then
// always ready, and every video shown plays to the end (ShowResult.Finished on the next frame).
using System;
using UnityEngine.StandIn;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        private static bool _initialized;

        /// <summary>
        /// Always reports support, whereas Unity Ads reports whether the running platform can show
        /// ads.
        /// </summary>
        public static bool isSupported
        {
            get { return true; }
        }

        public static bool isInitialized
        {
            get { return _initialized; }
        }

        /// <summary>
        /// The game ID and test mode are ignored here, while Unity Ads starts its SDK with them.
        /// </summary>
        public static void Initialize(string gameId, bool testMode)
        {
            MainThread.Post(() => _initialized = true);
        }

        public static bool IsReady()
        {
            return _initialized;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            if (!_initialized)
            {
                MainThread.Post(() => Finish(showOptions, ShowResult.Failed));
                return;
            }
            Console.WriteLine("[Ads] rewarded video shown");
            MainThread.Post(() => Finish(showOptions, ShowResult.Finished));
        }

        private static void Finish(ShowOptions showOptions, ShowResult result)
        {
            if (showOptions != null && showOptions.resultCallback != null)
            {
                showOptions.resultCallback(result);
            }
        }
    }
}
