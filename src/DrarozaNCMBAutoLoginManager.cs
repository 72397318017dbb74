/*
 * Logs the device in to NCMB automatically once the in-app purchase plugin is ready. With no
 * stored login id it signs up a new user whose name and password are both a random 16-character
 * id; otherwise it logs in with the stored id. Both paths store the purchase inquiry key and
 * installation object id on the user, then run SaveAutoLoginDateToServerFunc, whose result sets
 * IsInit. The coroutine ends before the sign-up or login callbacks fire, so callers watch IsInit
 * rather than the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Common.Manager;


/// <summary>
/// 自動ログイン
/// </summary>
public class DrarozaNCMBAutoLoginManager : MonoBehaviour {


    /// <summary>
    /// Cleared at the start of each attempt and set only from the auto-login date save, so it stays
    /// false after any sign-up, login or user-save failure.
    /// </summary>
    public bool IsInit;

    public bool IsAutoLogin = true;


    // Use this for initialization
    void Start() {

    }


    /// <summary>
    /// 自動ログイン
    /// ログインできたら復帰データをすべてサーバーに保存する
    /// </summary>
    /// <returns>The login func.</returns>
    public IEnumerator AutoLoginFunc() {



        Debug.LogWarning("AutoLoginFunc");



        IsInit = false;

        //アプリ内課金プラグインが初期化されてから実行
        PurchaseManager purchaseManager = FindObjectOfType<PurchaseManager>();
        // Waits a frame at a time until purchasing is initialized, since the inquiry key sent with
        // the user comes from PurchaseManager.
        while (!purchaseManager.IsPurchaseInited) {
            yield return null;
        }

        //ユーザーデータ保存
        DrarozaNCMBSaveUserDataManager mDrarozaNCMBSaveUserDataManager = FindObjectOfType<DrarozaNCMBSaveUserDataManager>();
        //ID
        string id = DataManager.Instance.GetLoginIdFunc();
        Debug.Log("1 DrarozaNCMBAutoLogin id : " + id);
        var installationIdManager = FindObjectOfType<DornelorNCMBInstallationIdManager>();
        // Awaited so that the installation id read into the user fields below is already loaded.
        yield return StartCoroutine(installationIdManager.GetLocalInstallationIdFunc());

        //ゲームをロードした時に
        if (id == "") {

            //つまり新規登録

            Debug.Log("新規登録");

            //ユーザー登録(NCMB版)
            id = DornelorNCMBManager.Instance.GenUUIDFunc().Substring(0, 16);

            Debug.Log("DrarozaNCMBAutoLogin id : " + id);

            // The same id is both user name and password, which lets the login branch log in with
            // the stored id alone.
            new NCMB.NCMBUser {
                UserName = id,
                Password = id,
                [DornelorNCMBManager.NCMBInquiryKey] = PurchaseManager.Instance.GetInquiryKey(),
                [DornelorNCMBManager.NCMBInstallationObjectId] = DataManager.Instance.GetInstallationIdFunc()

            }.SignUpAsync((NCMB.NCMBException e) => {


                if (e != null) {

                    //保存失敗時はエラーログ表示
                    Debug.Log("ログインに失敗: " + e.ErrorMessage);

                    // This server message is replaced with a Japanese text; any other error is
                    // shown as received.
                    if (e.ErrorMessage == "Authentication error with ID/PASS incorrect.") {
                        LoginErrorFunc("ログインに失敗: \n ID または パスワードが　正しくありません。");
                    } else {
                        LoginErrorFunc("ログインに失敗: " + e.ErrorMessage);
                    }

                } else {

                    // The id is stored locally only once sign-up succeeds, so after a failed
                    // sign-up the next launch makes a new account instead of logging in with it.
                    DataManager.Instance.SetLoginIdFunc(id);

                    StartCoroutine(mDrarozaNCMBSaveUserDataManager.SaveAutoLoginDateToServerFunc((r) => IsInit = r));

                }



            });


        } else {

            Debug.Log("DrarozaNCMBAutoLogin id : " + id);

            NCMB.NCMBUser.LogInAsync(id, id, (NCMB.NCMBException e) => {

                if (e != null) {

                    //保存失敗時はエラーログ表示
                    Debug.Log("ログインに失敗: " + e.ErrorMessage);

                    if (e.ErrorMessage == "Authentication error with ID/PASS incorrect.") {
                        LoginErrorFunc("ログインに失敗: \n ID または パスワードが　正しくありません。");
                    } else {
                        LoginErrorFunc("ログインに失敗: " + e.ErrorMessage);
                    }

                } else {

                    Debug.Log("自動ログインに成功");

                    Debug.Log("InquiryKey : " + PurchaseManager.Instance.GetInquiryKey());

                    // Refreshed on every login, so the user record carries the current inquiry key
                    // and installation id.
                    NCMB.NCMBUser.CurrentUser[DornelorNCMBManager.NCMBInquiryKey] = PurchaseManager.Instance.GetInquiryKey();
                    NCMB.NCMBUser.CurrentUser[DornelorNCMBManager.NCMBInstallationObjectId] = DataManager.Instance.GetInstallationIdFunc();

                    NCMB.NCMBUser.CurrentUser.SaveAsync((error) => {

                        // If this save fails, nothing further runs: no dialog is shown and IsInit
                        // stays false.
                        if (error == null) {
                            StartCoroutine(mDrarozaNCMBSaveUserDataManager.SaveAutoLoginDateToServerFunc((r) => IsInit = r));
                        }

                    });

                }

            });




        }


    }

    /// <summary>
    /// Loads the error dialog prefab from Resources, activates it, and passes the message to its
    /// CanvasDialogLoginError component.
    /// </summary>
    void LoginErrorFunc(string msg) {

        //ログイン失敗時ダイアログ表示
        GameObject dialog = Instantiate(Resources.Load<GameObject>("DornelorNifty/Dialog/CanvasDialogLoginError"));
        dialog.SetActive(true);

        CanvasDialogLoginError canvasDialogLoginError = dialog.GetComponent<CanvasDialogLoginError>();
        canvasDialogLoginError.LoginErrorFunc(msg);

    }





}
