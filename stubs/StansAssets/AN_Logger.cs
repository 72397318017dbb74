// Stand-in for Stan's Assets Android logger (SA.Android.Utilities): writes to the Unity log.
using UnityEngine;

namespace SA.Android.Utilities
{
    public static class AN_Logger
    {
        public static void Log(object message)
        {
            Debug.Log("AN: " + message);
        }
    }
}
