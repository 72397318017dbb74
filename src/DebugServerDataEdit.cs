using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NCMB;
using Common.Manager;

/// <summary>
/// Provides a debug panel for server data. The panel hides itself when it first starts. Its buttons
/// push all local data to the server, restore data from the server, run the device-change flow,
/// recover purchases, and log in as the user ID typed into the field. LoginByInputIdFunc logs out
/// any current user, waits until logout completes and logs in with the ID as both name and
/// password. On success it saves the device keys on the user and records the auto-login date. If
/// that save fails, it signs up a new user. OnDisable stops coroutines running on this panel.
/// </summary>
public class DebugServerDataEdit : MonoBehaviour
{
    [SerializeField]
    private Button _btnAllLocalDataForServer;
    [SerializeField]
    private Button _btnRestoreFromServer;

    [SerializeField]
    private Button _btnChangeDevice;
    [SerializeField]
    private Button _btnChangeDeviceRestore;

    [SerializeField]
    private InputField _inputFieldUserId;
    [SerializeField]
    private Button _btnChangeUser;

    [SerializeField]
    private InputField _inputFieldCreateUserNum;
    [SerializeField]
    private Button _btnCreateUser;

    [SerializeField]
    private Toggle _toggleIsNurieClear;
    [SerializeField]
    private Button _btnUpdateUserIsNurieClear;

    [SerializeField]
    private Text _textLoginUserInfo;
    [SerializeField]
    private Text _textErrorMsg;

    private void Start()
    {
        // Deactivating the object does not end this method, so the listeners below are still
        // registered while the panel is hidden.
        gameObject.SetActive(false);

        _btnAllLocalDataForServer.onClick.AddListener(() =>
        {
            DrarozaNCMBAllSaveDataForServerManager allSaveDataMng = FindObjectOfType<DrarozaNCMBAllSaveDataForServerManager>();
            // The upload runs as a coroutine on the manager's own object, so hiding this panel
            // does not stop it.
            allSaveDataMng.StartCoroutine(allSaveDataMng.AllLocalDataToServerFunc());
        });

        _btnRestoreFromServer.onClick.AddListener(() =>
        {
            var restoreMng = FindObjectOfType<DornelorNCMBRestoreDataFromServerManager>();
            // The restore runs on this panel, so OnDisable stops it if the panel is hidden before
            // it finishes.
            StartCoroutine(restoreMng.RestoreAllDataFromServerToLocalFunc());
        });

        _btnChangeDevice.onClick.AddListener(() =>
        {
            FindObjectOfType<DornelorNCMBDeviceChangeManager>().DeviceChangeFunc();
        });

        _btnChangeDeviceRestore.onClick.AddListener(() =>
        {
            FindObjectOfType<PurchaseManager>().RecoverRestored();
        });

        // ユーザーIDを元にログインベント
        _btnChangeUser.onClick.AddListener(() =>
        {
            // Any earlier login attempt is stopped, so repeated taps never run two login flows at
            // once.
            StopAllCoroutines();

            StartCoroutine(LoginByInputIdFunc());
        });

        _btnCreateUser.onClick.AddListener(() =>
        {

        });

        _btnUpdateUserIsNurieClear.onClick.AddListener(() =>
        {

        });

        // ログイン情報
        if (NCMBUser.CurrentUser != null)
        {
            _textLoginUserInfo.text = "UserName : " + NCMBUser.CurrentUser.UserName;
        }
    }

    IEnumerator LoginByInputIdFunc()
    {
        _textErrorMsg.text = "";
        _textErrorMsg.color = Color.red;

        string id = _inputFieldUserId.text;

        // An empty or null ID shows a message and ends the coroutine before any logout or login
        // happens.
        if (string.IsNullOrEmpty(id))
        {
            _textErrorMsg.text = "id を入力してください。";
            yield break;
        }


        // ログイン中であれば、ログアウトを試みる
        if (NCMBUser.CurrentUser != null)
        {
            NCMBUser.LogOutAsync((error) =>
            {

                if (error != null)
                {
                    _textErrorMsg.text = "ログアウト処理失敗。";
                }
            });
        }
        // LogOutAsync reports through a callback, so the coroutine polls each frame until
        // CurrentUser becomes null before it tries to log in.
        while (NCMBUser.CurrentUser != null)
        {
            yield return null;
        }

        DrarozaNCMBSaveUserDataManager saveUserDataMng = FindObjectOfType<DrarozaNCMBSaveUserDataManager>();

        bool isLogin = false;
        Debug.Log("DrarozaNCMBAutoLogin id : " + id);


        // The typed ID is sent as both the user name and the password.
        NCMBUser.LogInAsync(id, id,
        (e) =>
        {
            if (e != null)
            {
                Debug.Log("ログインに失敗: " + e.ErrorMessage + "");

                // This exact server message is replaced with a friendlier one. Any other error is
                // shown with its raw text.
                if (e.ErrorMessage == "Authentication error with ID/PASS incorrect.")
                {
                    LoginErrorFunc("ログインに失敗: \n ID または パスワードが　正しくありません。");
                }
                else
                {
                    LoginErrorFunc("ログインに失敗: " + e.ErrorMessage + "");
                }
            }
            else
            {
                Debug.Log(("ログインに成功"));

                Debug.Log("InquiryKey : set");
                // 機種変対応端末設定
                NCMBUser.CurrentUser[DornelorNCMBManager.NCMBInquiryKey] = PurchaseManager.Instance.GetInquiryKey();

                // installationobjectid を user に持たせても良い
                NCMBUser.CurrentUser[DornelorNCMBManager.NCMBInstallationObjectId] = DataManager.Instance.GetInstallationIdFunc();
                // The user is saved with the inquiry key and installation ID attached, so this
                // device is linked to the account.
                NCMBUser.CurrentUser.SaveAsync((error) =>
                {
                    if (error == null)
                    {
                        // The auto-login date is recorded only after the user save succeeds. The
                        // text then turns blue to show success.
                        StartCoroutine(saveUserDataMng.SaveAutoLoginDateToServerFunc((r) =>
                        {
                            isLogin = r;

                            _textErrorMsg.text = "ログイン成功。";
                            _textErrorMsg.color = Color.blue;
                        }));
                    }
                    else
                    {
                        // When the save fails, the ID is stored locally and a new user is signed
                        // up with the same value as name and password.
                        DataManager.Instance.SetLoginIdFunc(id);

                        NCMBUser user = new NCMBUser
                        {
                            UserName = id,
                            Password = id,
                        };

                        // 機種変対応端末設定
                        user[DornelorNCMBManager.NCMBInquiryKey] = PurchaseManager.Instance.GetInquiryKey();

                        // installationobjectid を user に持たせても良い
                        string installationId = DataManager.Instance.GetInstallationIdFunc();
                        // A new ID is created and stored when none exists. This ensures the user
                        // field below is never set from an empty value.
                        if (string.IsNullOrEmpty(installationId))
                        {
                            installationId = DornelorNCMBManager.Instance.GenUUIDFunc();
                            DataManager.Instance.SetInstallationIdFunc(installationId);
                        }
                        
                        // The value is read back from DataManager, so it is the newly generated ID
                        // whenever the branch above ran.
                        user[DornelorNCMBManager.NCMBInstallationObjectId] = DataManager.Instance.GetInstallationIdFunc();

                        user.SignUpAsync((er) =>
                        {
                            if (er != null)
                            {
                                LoginErrorFunc("ログインに失敗: " + er.ErrorMessage + "");
                            }
                        });
                    }
                });
            }
        }
        );
    }

    /// <summary>
    /// Creates the login-error dialog from Resources and passes it the message to show.
    /// </summary>
    void LoginErrorFunc(string msg)
    {
        GameObject loginError = Instantiate(Resources.Load("DornelorNifty/Dialog/CanvasDialogLoginError") as GameObject);
        loginError.SetActive(true);
        loginError.GetComponent<CanvasDialogLoginError>().LoginErrorFunc(msg);
    }

    private void OnDisable()
    {
        // Stops every coroutine started on this component, including login and restore, whenever
        // the panel is disabled.
        StopAllCoroutines();
    }
}
