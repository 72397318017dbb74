/*
 * Keeps one NCMB manager alive across scenes and routes the game's server saves, lookups and
 * restores through it. Awake keeps only the first instance, finds or creates the NCMBSettings
 * object, parents it here and adds the helper managers as components on this GameObject. InitFunc
 * must finish before server calls: it sets the keys, logs out any cached user, runs the auto-login
 * and makes sure the user has an inquiry key. Most server methods are coroutines that start an SDK
 * async call, poll a flag set in its callback each frame, and restart themselves on error with a
 * growing counter until a limit shows an error dialog. Records are tied to a player by the
 * userName and inquiryKey fields that SetCommonDataFunc copies in, and every save gets the ACL
 * from GetACLFunc.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NCMB;
using UnityEngine;
using UnityEngine.UI;

public class DornelorNCMBManager : MonoBehaviour
{
    /// <summary>
    /// Set by the surviving instance in Awake, so it stays null until the first Awake has run.
    /// </summary>
    public static DornelorNCMBManager Instance;

    /// <summary>
    /// Server class names passed to NCMBQuery and NCMBObject; the lookups below take the class name
    /// as a parameter.
    /// </summary>
    public static readonly string NCMBUserDataClassName = "UserData";
    public static readonly string NCMBNurieDataClassName = "NurieData";
    public static readonly string NCMBGachaNurieDataClassName = "GachaNurieData";
    /// <summary>
    /// Field name on the user object and on saved records; restore queries match records by this
    /// field's value.
    /// </summary>
    public static readonly string NCMBInquiryKey = "inquiryKey";
    public static readonly string NCMBInstallationObjectId = "installationObjectId";
    public static readonly string NCMBDeviceChangeOutputDate = "dvCngDate";

    /// <summary>
    /// Try limit for the query coroutines, whose counter is raised before it is compared.
    /// </summary>
    private const int RETRY_COUNT = 10;
    /// <summary>
    /// Try limit for SaveAsyncDataFunc, kept lower than the query limit.
    /// </summary>
    private const int SAVE_RETRY_COUNT = 3;

    /// <summary>問い合わせキーでの検索の種類（リトライ回数の初期値として渡される）</summary>
    public enum SelectInquiryKeyType
    {
        /// <summary>
        /// As the only member it has the value 0, the usual starting count for the retry
        /// parameters.
        /// </summary>
        eAll,
    }

    /// <summary>
    /// Counts successful saves, across every call and retry, and is only ever incremented in this
    /// class.
    /// </summary>
    public int SaveAsyncSuccessCnt;

    //アプリケーションキー、クライアントキーは
    //ニフティクラウド mobile backendの管理画面から「ダッシュボード」→「アプリ設定」にアクセスすると確認できます
    private readonly string _devApplicationKey =
        "YOUR_DEV_APPLICATION_KEY";

    private readonly string _devClientKey =
        "YOUR_DEV_CLIENT_KEY";

    /// <summary>
    /// InitFunc uses this release pair unless StatusManager.IsDebug is set, in which case it uses
    /// the dev pair above.
    /// </summary>
    private readonly string _releaseApplicationKey =
        "YOUR_RELEASE_APPLICATION_KEY";

    private readonly string _releaseClientKey =
        "YOUR_RELEASE_CLIENT_KEY";

    /// <summary>
    /// Filled in Awake, then looked up again with FindObjectOfType in InitFunc before the keys are
    /// written to it.
    /// </summary>
    NCMBSettings _ncmbSettings;

    //ユーザー名とパスワードを入力して下さい
    public InputField UserName;
    public InputField PassWord;

    /// <summary>
    /// Helper managers, each added in Awake as a component on this same GameObject.
    /// </summary>
    private DornelorNCMBInstallationIdManager _installationIdManager;
    private DrarozaNCMBSaveNurieDataManager _saveNurieDataManager;
    private DrarozaNCMBSaveUserDataManager _saveUserDataManager;
    private DrarozaNCMBLoadNurieDataManager _loadNurieDataManager;
    private DrarozaNCMBAllSaveDataForServerManager _allSaveDataForServerManager;
    private DrarozaNCMBAutoLoginManager _autoLoginManager;
    private DornelorNCMBRestoreDataFromServerManager _restoreDataFromServerManager;

    private DornelorNCMBDeviceChangeManager
        _dornelorNCMBDeviceChangeManager;

    /// <summary>
    /// When false, InitFunc stops after the logout step, so no user is logged in and no inquiry key
    /// is saved.
    /// </summary>
    public bool IsSaveNiftyServer = true;

    private void Awake()
    {
        // FindObjectsOfType also counts this new object, so more than one means an earlier manager
        // exists; the newcomer removes itself and Instance keeps pointing at the first.
        if (FindObjectsOfType(typeof(DornelorNCMBManager)).Length > 1)
        {
            DestroyImmediate(gameObject);
            return;
        }

        Instance = this;

        // A scene object named NCMBSettings is reused, getting the component only if it lacks one;
        // otherwise a new object with that name is created.
        var ncmbSettingsGo = GameObject.Find("NCMBSettings");
        if (ncmbSettingsGo)
        {
            if (!ncmbSettingsGo.GetComponent<NCMBSettings>())
            {
                _ncmbSettings = ncmbSettingsGo.AddComponent<NCMBSettings>();
            }
            else
            {
                _ncmbSettings = ncmbSettingsGo.GetComponent<NCMBSettings>();
            }
        }
        else
        {
            ncmbSettingsGo = new GameObject("NCMBSettings");
            _ncmbSettings = ncmbSettingsGo.AddComponent<NCMBSettings>();
        }

        // Making the settings a child means DontDestroyOnLoad on this GameObject carries them
        // across scene loads too.
        _ncmbSettings.transform.SetParent(gameObject.transform);

        DontDestroyOnLoad(gameObject);

        // On a fresh component these private fields are null, so each helper is added here once
        // for the surviving instance.
        if (!_installationIdManager)
        {
            _installationIdManager =
                gameObject.AddComponent<DornelorNCMBInstallationIdManager>();
        }

        if (!_saveNurieDataManager)
        {
            _saveNurieDataManager =
                gameObject.AddComponent<DrarozaNCMBSaveNurieDataManager>();
        }

        if (!_saveUserDataManager)
        {
            _saveUserDataManager =
                gameObject.AddComponent<DrarozaNCMBSaveUserDataManager>();
        }

        if (!_loadNurieDataManager)
        {
            _loadNurieDataManager =
                gameObject.AddComponent<DrarozaNCMBLoadNurieDataManager>();
        }

        if (!_allSaveDataForServerManager)
        {
            _allSaveDataForServerManager =
                gameObject.AddComponent<DrarozaNCMBAllSaveDataForServerManager>();
        }

        if (!_autoLoginManager)
        {
            _autoLoginManager =
                gameObject.AddComponent<DrarozaNCMBAutoLoginManager>();
        }

        if (!_restoreDataFromServerManager)
        {
            _restoreDataFromServerManager =
                gameObject.AddComponent<DornelorNCMBRestoreDataFromServerManager>();
        }

        if (!_dornelorNCMBDeviceChangeManager)
        {
            _dornelorNCMBDeviceChangeManager =
                gameObject.AddComponent<DornelorNCMBDeviceChangeManager>();
        }

        Debug.LogWarning("DornelorNCMBManager");
    }

    private void Start()
    {
    }

    public IEnumerator InitFunc()
    {
        Debug.LogWarning("DornelorNCMBManager InitFunc");
        // Release keys are the default; debug builds switch to the dev pair before the settings
        // are initialised.
        var applicationKey = _releaseApplicationKey;
        var clientKey = _releaseClientKey;
        if (StatusManager.IsDebug)
        {
            applicationKey = _devApplicationKey;
            clientKey = _devClientKey;
        }

        // Waits one frame before looking up the settings component, then waits while it is still
        // missing.
        yield return null;
        _ncmbSettings = FindObjectOfType<NCMBSettings>();
        while (!_ncmbSettings)
        {
            yield return null;
        }

        // Both keys have to be on the settings before its InitFunc runs.
        _ncmbSettings.applicationKey = applicationKey;
        _ncmbSettings.clientKey = clientKey;
        _ncmbSettings.InitFunc();

        Debug.Log("DornelorNCMBManager NCMBUser.CurrentUser : " +
                  NCMBUser.CurrentUser);
        Debug.Log("DornelorNCMBManager NCMBUser.CurrentUser == null : " +
                  (NCMBUser.CurrentUser == null));
        // Starts true so that, with no cached user, the wait loop below is skipped.
        var isLogout = true;
        if (NCMBUser.CurrentUser != null)
        {
            isLogout = false;
            // LogOutAsync only reports through its callback, so the flag is set there and polled
            // below. A failed logout also ends the wait: the login below replaces the cached user.
            NCMBUser.LogOutAsync(error =>
            {
                //ログオフ終了時の処理（失敗しても次のログインへ進む）
                isLogout = true;
            });

            Debug.Log("DornelorNCMBManager NCMBUser.CurrentUser.UserName : " +
                      NCMBUser.CurrentUser.UserName);
            Debug.Log("DornelorNCMBManager NCMBUser.CurrentUser : " +
                      NCMBUser.CurrentUser.SessionToken);
            Debug.Log("DornelorNCMBManager NCMBUser.CurrentUser == null : " +
                      (NCMBUser.CurrentUser.SessionToken == null));
            Debug.Log("DornelorNCMBManager NCMBUser.CurrentUser : " +
                      NCMBUser.CurrentUser.IsAuthenticated());
        }

        while (!isLogout)
        {
            yield return null;
        }

        // Ends before the auto-login when server saving is off, leaving no current user.
        if (!IsSaveNiftyServer)
        {
            Debug.Log("IsSaveNiftyServer : " +
                      IsSaveNiftyServer);
            yield break;
        }

        // Runs the auto-login to completion, then keeps waiting frame by frame until CurrentUser
        // is set.
        yield return StartCoroutine(_autoLoginManager.AutoLoginFunc());
        while (NCMBUser.CurrentUser == null)
        {
            yield return null;
        }

        Debug.Log("DornelorNCMBManager NCMBUser.CurrentUser : " +
                  NCMBUser.CurrentUser);
        Debug.Log("DornelorNCMBManager NCMBUser.CurrentUser == null : " +
                  (NCMBUser.CurrentUser == null));
        Debug.Log("DornelorNCMBManager NCMBUser.CurrentUser.UserName : " +
                  NCMBUser.CurrentUser.UserName);
        Debug.Log("DornelorNCMBManager NCMBUser.CurrentUser : " +
                  NCMBUser.CurrentUser.SessionToken);
        Debug.Log("DornelorNCMBManager NCMBUser.CurrentUser == null : " +
                  (NCMBUser.CurrentUser.SessionToken == null));
        Debug.Log("DornelorNCMBManager NCMBUser.CurrentUser : " +
                  NCMBUser.CurrentUser.IsAuthenticated());

        Debug.LogWarning("currentUserが存在する場合");
        Debug.LogWarning("DornelorNCMBManager NCMBUser.CurrentUser.IsAuthenticated() : " +
                         NCMBUser.CurrentUser.IsAuthenticated());
        // A user without the inquiry key field gets one saved now, starting that save's retry
        // count at 0.
        if (!NCMBUser.CurrentUser.ContainsKey(NCMBInquiryKey))
        {
            yield return StartCoroutine(
                _saveUserDataManager.SaveInquiryKeyForServerFunc(0));
        }
    }

    public void ShowDialogLoginSelectFunc()
    {
        // Each call loads the prefab from Resources and instantiates a new copy, so repeated calls
        // stack dialogs.
        var prefab = Resources.Load<GameObject>(
            "DornelorNifty/Dialog/CanvasDialogSelectLogin");
        var obj = Instantiate(prefab);
        obj.SetActive(true);
    }

    public void ShowDialogEmailLoginSelectFunc()
    {
        var prefab = Resources.Load<GameObject>(
            "DornelorNifty/Dialog/CanvasDialogEmailLogin");

        var obj = Instantiate(prefab);
        obj.SetActive(true);
    }

    public void LogOutFunc()
    {
        // Starts the logout without a callback, so the caller cannot tell when it has finished.
        NCMBUser.LogOutAsync();
    }


    IEnumerator FirstSignUpSaveDataLocalToServerFunc()
    {
        yield return null;
    }


    public void ResetPasswordFunc(string email, object o)
    {
        // Both outcomes open the same dialog prefab and only the message differs; on failure the
        // SDK's error text is appended.
        NCMBUser.RequestPasswordResetAsync(email, (NCMBException e) =>
        {
            if (e != null)
            {
                Debug.Log("リセット処理　失敗: " + e.ErrorMessage);
                var obj = Instantiate(Resources.Load<GameObject>(
                    "DornelorNifty/Dialog/CanvasDialogLoginError"));
                obj.SetActive(true);

                var dialog =
                    obj.GetComponent<CanvasDialogLoginError>();
                dialog.LoginErrorFunc(
                    "リセット出来ませんでした。\n" + e.ErrorMessage);
            }
            else
            {
                Debug.Log("リセット処理　成功！");
                var obj = Instantiate(Resources.Load<GameObject>(
                    "DornelorNifty/Dialog/CanvasDialogLoginError"));
                obj.SetActive(true);

                var dialog =
                    obj.GetComponent<CanvasDialogLoginError>();
                dialog.LoginErrorFunc(
                    "リセット処理のメールをお送りしました。\nメールをご確認ください。");
            }
        });
    }


    /// <summary>
    /// Runs the helper's coroutine on this component, so callers can yield on it and it stops with
    /// OnDisable here.
    /// </summary>
    public IEnumerator SaveNurieDataToServerFunc(int nurieNum,
        int[] clearBlockPartsNumArr)
    {
        yield return StartCoroutine(
            _saveNurieDataManager.SaveNurieDataToServerFunc(nurieNum,
                clearBlockPartsNumArr));
    }

    public IEnumerator LoadNurieDataFromServerFunc(int nurieNum,
        Action<int[]> action)
    {
        yield return StartCoroutine(
            _loadNurieDataManager.LoadNurieDataFromServerFunc(nurieNum,
                action));
    }

    public IEnumerator SaveGachaUnlockNumArrByNurieDataToServerFunc(
        int nurieNum, int[] unlockNumArr)
    {
        yield return StartCoroutine(
            _saveNurieDataManager.SaveGachaUnlockNumArrByNurieDataToServerFunc(
                nurieNum, unlockNumArr));
    }

    public IEnumerator SaveIsTweetCompByNurieToServerFunc(int nurieNum)
    {
        yield return StartCoroutine(
            _saveNurieDataManager.SaveIsTweetCompByNurieToServerFunc(nurieNum));
    }

    public IEnumerator SaveIsUnlockNurieToServerFunc(int nurieNum,
        bool canPlay = true)
    {
        yield return StartCoroutine(
            _saveNurieDataManager.SaveIsUnlockNurieToServerFunc(nurieNum,
                canPlay));
    }

    public IEnumerator SaveAllResetNurieDataToServerFunc()
    {
        // Resets every nurie in StatusManager's list one at a time, each reset finishing before
        // the next begins.
        var allNurieDataClassArr = StatusManager.NurieAllDataClassArr;
        for (var i = 0; i < allNurieDataClassArr.Length; i++)
        {
            // The number comes from QId with every "id" removed, e.g. "id12" gives "12" and then
            // 12; any other leftover text makes Convert.ToInt32 throw.
            var nurieNum = Convert.ToInt32(allNurieDataClassArr[i].QId
                .Replace("id", ""));
            yield return StartCoroutine(
                _saveNurieDataManager.SaveResetNurieDataToServerFunc(
                    nurieNum));
        }
    }

    public IEnumerator SaveResetGachaAllDataFunc()
    {
        var allNurieDataClassArr = StatusManager.NurieAllDataClassArr;
        for (var i = 0; i < allNurieDataClassArr.Length; i++)
        {
            var nurieNum = Convert.ToInt32(allNurieDataClassArr[i].QId
                .Replace("id", ""));
            // Only entries whose QGalleryNum is 2 get their gacha unlock data reset; the rest are
            // skipped.
            if (allNurieDataClassArr[i].QGalleryNum == 2)
            {
                yield return StartCoroutine(
                    _saveNurieDataManager
                        .SaveResetGachaUnlockNumArrByNurieDataToServerFunc(
                            nurieNum));
            }
        }
    }

    /// <summary>
    /// Starts the save without returning it, so the caller cannot wait on or observe the result.
    /// </summary>
    public void SaveTotalTicketNumFunc()
    {
        StartCoroutine(_saveUserDataManager.SaveTotalTicketNumFunc());
    }

    public void SaveTotalStampNumFunc()
    {
        StartCoroutine(_saveUserDataManager.SaveTotalStampNumFunc());
    }

    /// <summary>
    /// Returns the first record of className matching the current user and nurieNum, or null. On a
    /// query error the callback does not run; the query is retried and awaited, and the retry calls
    /// back.
    /// </summary>
    public IEnumerator IsExitNurieDataInServerFunc(string className,
        int nurieNum, int retryCnt, Action<NCMBObject> action)
    {
        Debug.Log("IsExitNurieDataInServerFunc");
        // The counter goes up once per try, so a first call with 0 sends at most RETRY_COUNT (10)
        // queries.
        retryCnt++;
        if (retryCnt > RETRY_COUNT)
        {
            StatusManager.Instance.ShowCommonDialogFunc(
                "通信エラー server error.\nnurie data not connect.", true);
            yield break;
        }

        var isAsyncSuccess = false;
        var isAsyncEnd = false;
        Debug.Log("NCMBUser.CurrentUser.UserName : " +
                  NCMBUser.CurrentUser.UserName);
        // Reads CurrentUser without a null check, so a logged-in user is required before calling.
        var query = new NCMBQuery<NCMBObject>(className);
        query.WhereEqualTo("userName",
            NCMBUser.CurrentUser.UserName);


        query.WhereEqualTo("nurieNum", nurieNum);
        query.FindAsync((List<NCMBObject> objList, NCMBException e) =>
        {
            if (e == null)
            {
                Debug.Log("IsExitNurieDataInServerFunc objList.Count:" +
                          objList.Count);
                isAsyncSuccess = true;
                foreach (var obj in objList)
                {
                    Debug.Log("objectId:" + obj.ObjectId);
                }

                // If several records match, only the first the query returns is passed on.
                if (objList.Count != 0)
                {
                    action?.Invoke(objList[0]);
                }
                else
                {
                    action?.Invoke(null);
                }
            }
            else
            {
                Debug.LogWarning("e.Message:" + e.Message);
            }

            // Set after the action has run, so whatever the action stored is in place when the
            // coroutine resumes.
            isAsyncEnd = true;
        });

        while (!isAsyncEnd)
        {
            yield return null;
        }

        if (!isAsyncSuccess)
        {
            // The retry is awaited, so a caller waiting on this coroutine gets the retry's answer.
            yield return StartCoroutine(IsExitNurieDataInServerFunc(className, nurieNum,
                retryCnt, action));
            yield break;
        }
    }


    /// <summary>
    /// Same flow as the nurie lookup but matching on userName only, so it returns the user's first
    /// record of that class.
    /// </summary>
    public IEnumerator IsExitUserDataInServerFunc(string className,
        int retryCnt, Action<NCMBObject> action)
    {
        retryCnt++;
        if (retryCnt > RETRY_COUNT)
        {
            StatusManager.Instance.ShowCommonDialogFunc(
                "通信エラー server error.\nuser data not connect.", true);
            yield break;
        }

        var isAsyncSuccess = false;
        var isAsyncEnd = false;
        // No user or an empty session token calls back with null at once, without a query; the
        // counter was already raised but is not passed on.
        if (NCMBUser.CurrentUser == null)
        {
            action?.Invoke(null);
            yield break;
        }

        if (string.IsNullOrEmpty(NCMBUser.CurrentUser.SessionToken))
        {
            action?.Invoke(null);
            yield break;
        }

        if (NCMBUser.CurrentUser != null)
        {
            Debug.Log("NCMBUser.CurrentUser.SessionToken : " +
                      NCMBUser.CurrentUser.SessionToken);
            Debug.Log("NCMBUser.CurrentUser.SessionToken == null: " +
                      (NCMBUser.CurrentUser.SessionToken == null));
            Debug.Log("NCMBUser.CurrentUser.UserName : " +
                      NCMBUser.CurrentUser.UserName);
        }

        Debug.Log("IsExitUserDataInServerFunc className : " + className);
        var query = new NCMBQuery<NCMBObject>(className);
        query.WhereEqualTo("userName",
            NCMBUser.CurrentUser.UserName);
        query.FindAsync((List<NCMBObject> objList, NCMBException e) =>
        {
            if (e == null)
            {
                Debug.Log("IsExitUserDataInServerFunc objList.Count : " +
                          objList.Count);
                isAsyncSuccess = true;
                foreach (var obj in objList)
                {
                    Debug.Log("objectId:" + obj.ObjectId);
                }

                if (objList.Count != 0)
                {
                    action?.Invoke(objList[0]);
                }
                else
                {
                    action?.Invoke(null);
                }
            }
            else
            {
                Debug.LogWarning("e.Message:" + e.Message);
            }

            isAsyncEnd = true;
        });
        while (!isAsyncEnd)
        {
            yield return null;
        }

        if (!isAsyncSuccess)
        {
            yield return StartCoroutine(IsExitUserDataInServerFunc(className, retryCnt, action));
            yield break;
        }
    }

    /// <summary>
    /// Returns every record of the class under the current userName; an empty result reaches the
    /// action as null, not as an empty list.
    /// </summary>
    public IEnumerator RestoreGetUserDataListInServerFunc(string className,
        int retryCnt, Action<List<NCMBObject>> action)
    {
        retryCnt++;
        if (retryCnt > RETRY_COUNT)
        {
            StatusManager.Instance.ShowCommonDialogFunc(
                "通信エラー server error.\nuser data not restore.", true);
            yield break;
        }

        var isAsyncSuccess = false;
        var isAsyncEnd = false;
        // Reads CurrentUser.UserName unchecked, so a logged-in user is required.
        Debug.Log("NCMBUser.CurrentUser.UserName : " +
                  NCMBUser.CurrentUser.UserName);
        Debug.Log("IsExitUserDataListInServerFunc className : " + className);
        var query = new NCMBQuery<NCMBObject>(className);
        query.WhereEqualTo("userName",
            NCMBUser.CurrentUser.UserName);
        query.FindAsync((List<NCMBObject> objList, NCMBException e) =>
        {
            if (e == null)
            {
                Debug.Log("IsExitUserDataInServerFunc objList.Count : " +
                          objList.Count);
                isAsyncSuccess = true;
                foreach (var obj in objList)
                {
                    Debug.Log("objectId:" + obj.ObjectId);
                }

                if (objList.Count != 0)
                {
                    action?.Invoke(objList);
                }
                else
                {
                    action?.Invoke(null);
                }
            }
            else
            {
                Debug.LogWarning("e.Message:" + e.Message);
            }

            isAsyncEnd = true;
        });
        while (!isAsyncEnd)
        {
            yield return null;
        }

        if (!isAsyncSuccess)
        {
            yield return StartCoroutine(RestoreGetUserDataListInServerFunc(className, retryCnt,
                action));
            yield break;
        }
    }


    /// <summary>
    /// Saves obj with an ACL for the current user. A failed save is retried and awaited, and
    /// retryCnt goes up once per try, so a first call with 0 tries at most SAVE_RETRY_COUNT (3)
    /// times before the error dialog.
    /// </summary>
    public IEnumerator SaveAsyncDataFunc(NCMBObject obj, int retryCnt = 0)
    {
        var isAsyncEnd = false;
        var isSuccess = false;
        retryCnt++;
        if (retryCnt > SAVE_RETRY_COUNT)
        {
            StatusManager.Instance.ShowCommonDialogFunc(
                "通信エラー server error.\nnot sync save data.", true);
            yield break;
        }
        // The ACL is rebuilt on each try, so it always reflects the user logged in at that moment.
        obj.ACL = GetACLFunc();
        obj.SaveAsync((NCMBException error) =>
        {
            if (error == null)
            {
                isSuccess = true;
                // Counted only on success; a failed try leaves isSuccess false, which triggers the
                // awaited retry below.
                SaveAsyncSuccessCnt++;
                Debug.Log("SaveAsyncSuccessCnt : " +
                          SaveAsyncSuccessCnt);
            }

            isAsyncEnd = true;
        });
        while (!isAsyncEnd)
        {
            yield return null;
        }

        Debug.Log("2 SaveAsyncSuccessCnt : " +
                  SaveAsyncSuccessCnt);
        if (!isSuccess)
        {
            yield return StartCoroutine(SaveAsyncDataFunc(obj, retryCnt));
        }
    }


    /// <summary>
    /// Guid.ToString gives 36 characters with four hyphens; removing them leaves 32 hex digits.
    /// </summary>
    public string GenUUIDFunc()
    {
        //普通に生成する
        var result = Guid.NewGuid().ToString().Replace("-", "");

        Debug.Log("uuid : " + result);
        return result;
    }


    /// <summary>
    /// Anyone may read the record, but only the current user's ObjectId may write it, so a
    /// logged-in user is required.
    /// </summary>
    public NCMBACL GetACLFunc()
    {
        var acl = new NCMBACL();

        Debug.Log("GetACLFunc");
        Debug.Log("NCMBUser.CurrentUser.ObjectId : " +
                  NCMBUser.CurrentUser.ObjectId);
        acl.PublicReadAccess = true;
        acl.SetWriteAccess(NCMBUser.CurrentUser.ObjectId, true);

        return acl;
    }

    /*
     * 指定クラス情報配列を取得
     */
    public IEnumerator RestoreGetAllNurieDataWhereEqualToInquiryKeyFunc(
        string className, int retryCnt, Action<List<NCMBObject>> action)
    {
        // The counter goes up once per try as in the other lookups, and no user or no inquiry key
        // ends the coroutine without calling back.
        retryCnt++;
        if (retryCnt > RETRY_COUNT)
        {
            StatusManager.Instance.ShowCommonDialogFunc(
                "通信エラー server error.\nget nurie all data not access.", true);
            yield break;
        }

        if (NCMBUser.CurrentUser == null)
        {
            Debug.LogWarning("ログインして下さい");
            yield break;
        }

        var isAsyncSuccess = false;
        var isAsyncEnd = false;
        Debug.Log("NCMBUser.CurrentUser.UserName : " +
                  NCMBUser.CurrentUser.UserName);
        var query = new NCMBQuery<NCMBObject>(className);
        // Matching on the inquiry key value alone finds records saved under any userName that
        // shares the key, which is what lets data come back on a new login.
        if (NCMBUser.CurrentUser.ContainsKey(NCMBInquiryKey))
        {
            Debug.Log("NCMBUser.CurrentUser[NCMBInquiryKey] : " +
                      NCMBUser.CurrentUser[NCMBInquiryKey]);
            query.WhereEqualTo(NCMBInquiryKey,
                NCMBUser.CurrentUser[NCMBInquiryKey]);
        }
        else
        {
            yield break;
        }


        query.FindAsync((List<NCMBObject> objList, NCMBException e) =>
        {
            if (e == null)
            {
                Debug.Log("objList.Count:" + objList.Count);
                isAsyncSuccess = true;
                // Unlike the userName restore, the list is passed on as is, so an empty result
                // arrives as an empty list.
                action?.Invoke(objList);
            }
            else
            {
                Debug.LogWarning("e.Message:" + e.Message);
            }

            isAsyncEnd = true;
        });
        while (!isAsyncEnd)
        {
            yield return null;
        }

        if (!isAsyncSuccess)
        {
            yield return StartCoroutine(RestoreGetAllNurieDataWhereEqualToInquiryKeyFunc(
                className, retryCnt, action));
            yield break;
        }
    }

    public void ShowServerNowLoadingFunc()
    {
        // The name check keeps at most one loading canvas; the clone is renamed because
        // Instantiate adds "(Clone)", which this lookup and HideServerNowLoadingFunc would not
        // find.
        if (!GameObject.Find("CanvasServerNowLoading"))
        {
            var prefab = Resources.Load<GameObject>(
                "Prefabs/Common/CanvasServerNowLoading");
            var clone = Instantiate(prefab);
            clone.name = "CanvasServerNowLoading";
            clone.SetActive(true);
        }
    }

    public void HideServerNowLoadingFunc()
    {
        // Removes the canvas found by its fixed name; when none exists, nothing happens.
        if (GameObject.Find("CanvasServerNowLoading"))
        {
            Destroy(GameObject.Find("CanvasServerNowLoading").gameObject);
        }
    }

    public void SetCommonDataFunc(NCMBObject obj)
    {
        // Stamping userName, and the inquiry key and installation id when the user has them, lets
        // the userName and inquiry key queries above find the record later.
        obj["userName"] = NCMBUser.CurrentUser.UserName;
        if (NCMBUser.CurrentUser.ContainsKey(NCMBInquiryKey))
        {
            obj[NCMBInquiryKey] =
                NCMBUser.CurrentUser[NCMBInquiryKey];
        }

        if (NCMBUser.CurrentUser.ContainsKey(NCMBInstallationObjectId))
        {
            obj[NCMBInstallationObjectId] =
                NCMBUser.CurrentUser[NCMBInstallationObjectId];
        }
    }

    public IEnumerator SetUsePushFunc(bool isUsePush)
    {
        if (NCMBUser.CurrentUser == null)
        {
            Debug.LogWarning("ログインして下さい");
            yield break;
        }

        NCMBObject obj = null;
        // Reuses the user's existing UserData record when the lookup returns one; otherwise a new
        // record of that class is created below.
        yield return StartCoroutine(IsExitUserDataInServerFunc(NCMBUserDataClassName, 0, data => obj = data));
        if (obj == null)
        {
            obj = new NCMBObject(NCMBUserDataClassName);
        }

        SetCommonDataFunc(obj);
        // Only usePush changes; the common fields are refreshed from the current user before the
        // save.
        obj["usePush"] = isUsePush;
        yield return StartCoroutine(SaveAsyncDataFunc(obj));
    }

    #region MyRegion

    private void OnDisable()
    {
        // Stops the coroutines started on this component, including the wrappers and retries; SDK
        // callbacks can still fire, but no loop is left polling their flags.
        StopAllCoroutines();
    }

    #endregion
}
