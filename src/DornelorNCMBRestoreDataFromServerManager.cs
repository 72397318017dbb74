/*
 * Pulls the signed-in user's saved progress from the NCMB data store and merges it into local
 * DataManager state. RestoreAllDataFromServerToLocalFunc works in a fixed order under the shared
 * loading indicator: plain puzzle records, then gacha puzzle records, both through
 * RestoreLocalNurieDataFromServerFunc, then the user-data record. The merge only adds progress.
 * Flags are only set to true, the best time keeps the smaller positive value, stamp and ticket
 * totals keep the larger value, and gacha unlock slots are only turned on. With no logged-in user
 * nothing is restored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// サーバーからデータ復元
/// </summary>
public class DornelorNCMBRestoreDataFromServerManager : MonoBehaviour {


    // Use this for initialization
    void Start() {

    }

    /// <summary>
    /// サーバーにアップロードしたデータを復元する
    /// </summary>
    /// <returns>The all local data to server func.</returns>
    public IEnumerator RestoreAllDataFromServerToLocalFunc() {

        // With no logged-in user the method ends before the loading indicator appears, so there is
        // nothing to hide afterwards.
        if (NCMB.NCMBUser.CurrentUser == null) {
            Debug.LogWarning("ログインして下さい");
            yield break;
        }

        DornelorNCMBManager.Instance.ShowServerNowLoadingFunc();

        // Each step is awaited before the next starts, so plain records are merged before gacha
        // records, and user data comes last.
        yield return StartCoroutine(RestoreLocalNurieDataFromServerFunc(DornelorNCMBManager.NCMBNurieDataClassName));
        yield return StartCoroutine(RestoreLocalNurieDataFromServerFunc(DornelorNCMBManager.NCMBGachaNurieDataClassName));

        yield return StartCoroutine(RestoreServerUserDataFunc());

        DornelorNCMBManager.Instance.HideServerNowLoadingFunc();

    }


    /// <summary>
    /// Fetches every record of the given class and merges each record that carries nurieNum into
    /// local state for that picture. isClear and canPlay apply to both classes. Best time,
    /// color-edit unlock and part colors apply only to the plain class, and the unlock array only
    /// to the gacha class.
    /// </summary>
    IEnumerator RestoreLocalNurieDataFromServerFunc(string className) {

        Debug.LogWarning("RestoreLocalNurieDataFromServerFunc GetServerNurieDataFunc className : " + className);

        List<NCMB.NCMBObject> ncmbObjectList = null;
        // The helper's IEnumerator is yielded directly, which Unity runs as a nested coroutine.
        // Its callback writes the list, which stays null if no list is reported.
        yield return DornelorNCMBManager.Instance.RestoreGetAllNurieDataWhereEqualToInquiryKeyFunc(className, (int)DornelorNCMBManager.SelectInquiryKeyType.eAll, (r) => ncmbObjectList = r);

        // A null list ends this class's restore with local data untouched, and the caller still
        // goes on to the next step.
        if (ncmbObjectList == null) {
            Debug.LogWarning("_ncmbObjectList :" + ncmbObjectList);
            yield break;
        }

        Debug.LogWarning("ncmbObjectList.Count :" + ncmbObjectList.Count);

        foreach(NCMB.NCMBObject dataClass in ncmbObjectList) {

            Debug.Log("objectId:" + dataClass.ObjectId);

            if (dataClass.ContainsKey("nurieNum")) {

                //保存したデータから
                //ローカルに必要な情報を取得して復元する(復元するデータは以下すべて絵画ごと)
                //・isClear(クリアしてるかどうか ※(相手側で使用してないが今後使用する可能性もあるため))
                //・clearBestTime(クリア時間)
                //・creArrBlockPartsColorEditCnt(塗ったパーツ数)
                //・clearBlockPartsArr(クリアしたときの各パーツの色)

                int nurieNum = System.Convert.ToInt32(dataClass["nurieNum"].ToString());

                if (dataClass.ContainsKey("isClear")) {

                    // Stored booleans print as "True" or "False", so lower-casing before the
                    // compare matches either case. Any other value reads as false.
                    bool isClear = dataClass["isClear"].ToString().ToLower() == "true" ? true : false;

                    Debug.Log("dataClass[isClear] : " + dataClass["isClear"]);
                    Debug.Log("isClear : " + isClear);

                    // Only a true value is applied, so a server record never clears a local clear.
                    if (isClear) {
                        Debug.Log("isClear : true , " + nurieNum);
                        DataManager.Instance.SetIsStageClearFunc(nurieNum, true);
                    }

                }


                Debug.LogWarning("RestoreLocalNurieDataFromServerFunc canPlay nurieNum : " + nurieNum);

                if (dataClass.ContainsKey("canPlay")) {

                    Debug.Log("RestoreLocalNurieDataFromServerFunc canPlay nurieNum : " + nurieNum);

                    // Same rule as isClear: a false or missing server value never re-locks a
                    // picture.
                    if (dataClass["canPlay"].ToString().ToLower() == "true") {
                        DataManager.Instance.SetUnlockNurieNumFunc(nurieNum, true);
                    }

                }


                if (className == DornelorNCMBManager.NCMBNurieDataClassName) {

                    if (dataClass.ContainsKey("clearBestTime")) {

                        float clearBestTime = Convert.ToSingle(dataClass["clearBestTime"].ToString());

                        float localClearBestTime = DataManager.Instance.GetStageClearBestTimeFunc(nurieNum);

                        // Zero means no time yet, so a server zero is skipped and a local zero takes
                        // the server time. Example: local 0 and server 42.5 gives 42.5; local 30.0
                        // and server 42.5 or 0 keeps 30.0.
                        if (clearBestTime > 0 && (clearBestTime < localClearBestTime || localClearBestTime == 0)) {
                            Debug.Log("update bestTime");
                            DataManager.Instance.SetStageClearBestTimeFunc(nurieNum, clearBestTime);
                        }

                    }


                    if (dataClass.ContainsKey("canEditColor") && dataClass["canEditColor"].ToString().ToLower() == "true") {
                        //色変え解除フラグ
                        DataManager.Instance.SetUnLockColorEditByNurieNumFunc(nurieNum, true);
                    }


                    if (dataClass.ContainsKey("clearBlockPartsArr")) {

                        Debug.Log("dataClass[clearBlockPartsArr].ToString() : " + dataClass["clearBlockPartsArr"].ToString());

                        // Only an ArrayList is restored; a value in any other shape is logged and
                        // skipped.
                        if(dataClass["clearBlockPartsArr"].GetType() == typeof(ArrayList)) {

                            ArrayList clearBlockPartsArrayList = (ArrayList)(dataClass["clearBlockPartsArr"]);

                            int[] clearBlockParts = new int[clearBlockPartsArrayList.Count];

                            for (int i=0; i < clearBlockPartsArrayList.Count; i++) {
                                clearBlockParts[i] = Convert.ToInt32(clearBlockPartsArrayList[i]);
                            }

                            // An empty server array does not overwrite the locally saved part
                            // colors.
                            if (clearBlockParts.Length > 0) {

                                DataManager.Instance.SetBlockPartsColorNumArr(nurieNum, clearBlockParts);

                            }

                        }


                    }



                } else {

                    // Merges unlock slots by index: a server 1 turns the local slot on, and
                    // anything else leaves it as it is. Example: local [0,1,0] and server [1,0,0]
                    // give [1,1,0]. The array is written back only when the server had at least
                    // one 1.
                    int[] localGachaUnlockPanelArr = DataManager.Instance.GetGachaUnlockPanelNumArrByNurieFunc(nurieNum);
                    bool isUpdateUnlockPartsList = false;

                    if (dataClass.ContainsKey("unlockNumArr") && dataClass["unlockNumArr"].GetType() == typeof(ArrayList)) {

                        ArrayList unlockArr = (ArrayList)dataClass["unlockNumArr"];

                        for (int i = 0; i < unlockArr.Count; i++) {

                            if (Convert.ToInt32(unlockArr[i]) == 1) {
                                localGachaUnlockPanelArr[i] = 1;
                                isUpdateUnlockPartsList = true;
                            }
                        }

                    }

                    for (int i = 0; i < localGachaUnlockPanelArr.Length; i++) {
                        Debug.Log("localGachaUnlockPanelArr[" + i + "] : " + localGachaUnlockPanelArr[i]);
                    }

                    if (isUpdateUnlockPartsList) {
                        DataManager.Instance.SetGachaUnlockPanelNumArrByNurieFunc(nurieNum, localGachaUnlockPanelArr);
                    }

                }

            }
        }

    }


    /// <summary>
    /// Reads the user-data records and raises the local daily bonus stamp total and gacha ticket
    /// total to the server values when those are larger.
    /// </summary>
    private IEnumerator RestoreServerUserDataFunc() {

        string className = DornelorNCMBManager.NCMBUserDataClassName;

        List<NCMB.NCMBObject> objList = null;
        yield return StartCoroutine(DornelorNCMBManager.Instance.RestoreGetUserDataListInServerFunc(className, (int)DornelorNCMBManager.SelectInquiryKeyType.eAll, (data) => objList = data));

        if (objList == null) {
            yield break;
        }

        foreach (NCMB.NCMBObject dataClass in objList) {

            Debug.Log("NCMBUser.CurrentUser.UserName : " + NCMB.NCMBUser.CurrentUser.UserName);

            // Tickets are read only inside this check, so a record without dailyBonusStampNum
            // restores neither value.
            if (dataClass.ContainsKey("dailyBonusStampNum")) {

                Debug.Log("obj dailyBonusStampNum : " + dataClass["dailyBonusStampNum"]);
                if (dataClass.ContainsKey("gachaTicketNum")) {
                    Debug.Log("obj gachaTicketNum : " + dataClass["gachaTicketNum"]);
                }

                //デイリーボーナススタンプ数を取得して最大値を更新
                int dailyBonusStampNum = System.Convert.ToInt32(dataClass["dailyBonusStampNum"].ToString());
                // Example: local 5 and server 8 sets 8, while local 10 and server 8 keeps 10, so
                // totals never go down.
                if (DataManager.Instance.GetDailyBonusStampTotalNumFunc() < dailyBonusStampNum) {
                    DataManager.Instance.SetDailyBonusStampTotalNumFunc(dailyBonusStampNum);
                }

                //ガチャ券の数を取得して最大値を更新
                if (dataClass.ContainsKey("gachaTicketNum")) {
                    int gachaTicketNum = System.Convert.ToInt32(dataClass["gachaTicketNum"].ToString());
                    if (DataManager.Instance.GetTotalTicketNumFunc() < gachaTicketNum) {
                        DataManager.Instance.SetTotalTicketNumFunc(gachaTicketNum);
                    }
                }


            }
        }


    }






    /// <summary>
    /// Disabling the object stops a restore partway. Steps not yet reached, including hiding the
    /// loading indicator, do not run.
    /// </summary>
    void OnDisable() {
        StopAllCoroutines();
    }


}
