/*
 * Runs as a coroutine: it waits frame by frame for Firebase Remote Config to fetch and activate,
 * then waits for VersionCheckManager to exist, and only then hands the fetched values on. A failed
 * fetch stops it early, so neither value is changed.
 */
using System.Collections;
using System.Threading.Tasks;
using Firebase.RemoteConfig;
using UnityEngine;

/// <summary>
/// Remote Configの値を取得して反映する
/// version → VersionCheckManager、isShowDeviceChangeBtn → StatusManager.IsShowDeviceChangeBtn
/// </summary>
public class DornelorFirebaseRemoteConfigManager : MonoBehaviour
{
    public const string VersionKey = "version";
    public const string ShowDeviceChangeBtnKey = "isShowDeviceChangeBtn";

    public IEnumerator InitFunc()
    {
        Task<bool> task = FirebaseRemoteConfig.DefaultInstance.FetchAndActivateAsync();
        // A coroutine cannot await a Task, so it polls IsCompleted once per frame, and yield null
        // resumes on the next frame.
        while (!task.IsCompleted)
        {
            yield return null;
        }

        if (task.IsFaulted)
        {
            Debug.LogError("RemoteConfig fetch error : " + task.Exception);
            yield break;
        }

        // VersionCheckManager may be created after this coroutine starts. If it never appears, the
        // coroutine keeps waiting and neither value is applied.
        while (!VersionCheckManager.Instance)
        {
            yield return null;
        }

        VersionCheckManager.Instance.UpdateVersionDataFunc(FirebaseRemoteConfig.DefaultInstance.GetValue(VersionKey).StringValue);
        StatusManager.IsShowDeviceChangeBtn = FirebaseRemoteConfig.DefaultInstance.GetValue(ShowDeviceChangeBtnKey).BooleanValue;
    }
}
