/*
 * Reruns the app's startup loading when the app comes back from the background, but only when at
 * least an hour has passed since the last refresh. A single instance is kept across scenes. A
 * resume cancels any running pass and starts ResumeFunc. That pass waits for prerequisites, checks
 * the hour gate and reruns DornelorFirebaseManager.InitFunc. It then makes sure an NCMB user
 * exists and initialises VersionCheckManager, NurieJsonLoadManager and DailyBonusManager in that
 * order while the loading indicator shows. If any of those managers takes more than 100 frames,
 * ResumeRetryFunc restarts the whole pass, and _resumeTryCnt caps the number of passes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NCMB;
using UnityEngine;
using Object = UnityEngine.Object;

public class ResumeManager : MonoBehaviour
{
    #region Field

    public static ResumeManager Instance;
    int _resumeTryCnt;
    DateTime _resumeCheckDate;

    #endregion Field


    #region Method

    void Awake()
    {
        // A duplicate destroys itself before it can set Instance, so the first ResumeManager keeps
        // the role.
        if (FindObjectsOfType(typeof(ResumeManager)).Length > 1)
        {
            DestroyImmediate(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }


    void Start()
    {
        _resumeTryCnt = 0;
    }

    /// <summary>
    /// A pause only logs. Only a resume (false) reaches the restart code below.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            Debug.LogWarning("applicationWillResignActive or onPause");
            return;
        }
        else
        {
            Debug.LogWarning("applicationDidBecomeActive or onResume");
        }
        
        // Stopping first means only one ResumeFunc pass runs. Resetting the counter gives each
        // real resume the full pass budget.
        StopAllCoroutines();
        _resumeTryCnt = 0;
        StartCoroutine(ResumeFunc());
    }

    IEnumerator ResumeFunc()
    {
        Debug.LogWarning("ResumeManager ResumeFunc");

        if (!StatusManager.IsInit)
        {
            Debug.LogWarning("ResumeManager StatusManager.IsInit　待ち");
            yield break;
        }

        // The resume that follows a rewarded movie is used up here: the flag is cleared and no
        // refresh happens for that one.
        if (StatusManager.IsRewardMovieBack)
        {
            StatusManager.IsRewardMovieBack = false;
            yield break;
        }
        
        while (!DornelorFirebaseManager.Instance)
        {
            yield return null;
        }

        // On the first pass after launch the field is still MinValue, so it is set to now, ts is
        // zero and the pass ends; the first resume only starts the clock. A later resume at 0.5 h
        // is skipped, and one at 1 h 5 min refreshes.
        if (_resumeCheckDate == DateTime.MinValue)
        {
            _resumeCheckDate = DateTime.Now;
        }

        var ts = DateTime.Now - _resumeCheckDate;
        Debug.Log("DateTime.Now : " + DateTime.Now);
        Debug.Log("_resumeCheckDate : " + _resumeCheckDate);
        Debug.Log("ts : " + ts.Hours + ": " + ts.Minutes + ":" + ts.Seconds);

        if (ts.TotalHours < 1) yield break;

        // The timestamp moves before the refresh begins; when a step times out, ResumeRetryFunc
        // moves it back an hour so the retried pass refreshes again.
        _resumeCheckDate = DateTime.Now;

        Debug.Log("1 ResumeFunc");
        yield return DornelorFirebaseManager.Instance.StartCoroutine(DornelorFirebaseManager.Instance.InitFunc());
        // Ends any loading those managers were still running, before they are restarted below.
        VersionCheckManager.Instance.StopAllCoroutines();
        NurieJsonLoadManager.Instance.StopAllCoroutines();
        DailyBonus.DailyBonusManager.Instance.StopAllCoroutines();

        // The check comes before the increment, so passes with counts 0 through 20 go ahead and
        // the 22nd pass stops. DornelorFirebaseManager.InitFunc has still run once by then.
        if (_resumeTryCnt > 20)
        {
            StopAllCoroutines();
            yield break;
        }
        _resumeTryCnt += 1;

        StatusManager.Instance.ShowNowLoadingFunc();

        var autoLoginManager = FindObjectOfType<DrarozaNCMBAutoLoginManager>();
        
        // Auto-login starts when there is no user or the session token is empty. It runs on this
        // component, so StopAllCoroutines here or in ResumeRetryFunc also ends it.
        if(NCMBUser.CurrentUser == null)
        {
            StartCoroutine(autoLoginManager.AutoLoginFunc());
        }
        else if (string.IsNullOrEmpty(NCMBUser.CurrentUser.SessionToken))
        {
            StartCoroutine(autoLoginManager.AutoLoginFunc());
        }

        // Waits only for a user object, so a user whose token is empty lets the pass go on at
        // once.
        while (NCMBUser.CurrentUser == null)
        {
            yield return null;
        }

        var tryCnt = 0;
        VersionCheckManager.Instance.InitFunc();
        // tryCnt counts frames. After 100 frames ResumeRetryFunc starts a new pass, and this pass
        // ends at its next yield because all coroutines were stopped first.
        while (!VersionCheckManager.Instance.IsInit)
        {
            tryCnt++;
            if (tryCnt > 100)
            {
                ResumeRetryFunc("VersionCheckManager");
            }

            yield return null;
        }

        tryCnt = 0;
        NurieJsonLoadManager.Instance.StartCoroutine(NurieJsonLoadManager.Instance.InitFunc());
        while (!NurieJsonLoadManager.Instance.IsInit)
        {
            tryCnt++;
            if (tryCnt > 100)
            {
                ResumeRetryFunc("NurieJsonLoadManager");
            }

            yield return null;
        }

        tryCnt = 0;
        DailyBonus.DailyBonusManager.Instance.StartCoroutine(DailyBonus.DailyBonusManager.Instance.InitFunc());
        while (!DailyBonus.DailyBonusManager.Instance.IsInit)
        {
            tryCnt++;
            if (tryCnt > 100)
            {
                ResumeRetryFunc("DailyBonusManager");
            }

            yield return null;
        }
        
        // Reached only after all three managers report IsInit.
        StatusManager.Instance.HideNowLoadingFunc();
    }

    /// <summary>
    /// リジューム リトライ
    /// </summary>
    void ResumeRetryFunc(string msg)
    {
        Debug.LogWarning("ResumeManager リジューム　リトライ : " + msg);
        _resumeCheckDate = DateTime.Now.AddHours(-1);
        StopAllCoroutines();
        StartCoroutine(ResumeFunc());
    }

    #endregion Method
}
