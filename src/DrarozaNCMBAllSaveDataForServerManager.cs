/*
 * Uploads local progress to the NCMB data store, merging it with the user's existing server
 * records. AllLocalDataToServerFunc runs three stages under the loading indicator: plain puzzle
 * records, gacha puzzle records, then the user-data record. For each puzzle class, records already
 * on the server are updated in place, and pictures without one get a new record. Each save is
 * started without waiting, and the stage ends once the shared SaveAsyncSuccessCnt reaches the
 * number of queued pictures. That counter is reset at the start of each stage and after the last
 * one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Common.Manager;
using Common.Define;


public class DrarozaNCMBAllSaveDataForServerManager : MonoBehaviour {


    // Use this for initialization
    void Start() {



    }


    /// <summary>
    /// ローカルデータをすべてサーバーにアップロード
    /// </summary>
    /// <returns>The all local data to server func.</returns>
    public IEnumerator AllLocalDataToServerFunc() {

        Debug.Log("DrarozaNCMBAllSaveDataForServerManager AllLocalDataToServerFunc");

        DornelorNCMBManager.Instance.ShowServerNowLoadingFunc();

        // Each stage is yielded to completion before the next, so the shared counter serves one
        // stage at a time.
        yield return AllLocalNurieDataToServerFunc(DornelorNCMBManager.NCMBNurieDataClassName);
        yield return AllLocalNurieDataToServerFunc(DornelorNCMBManager.NCMBGachaNurieDataClassName);

        yield return UpdateServerUserDataFunc();

        DornelorNCMBManager.Instance.HideServerNowLoadingFunc();

        DornelorNCMBManager.Instance.SaveAsyncSuccessCnt = 0;

        Debug.LogWarning("complete local to server.");

    }


    IEnumerator AllLocalNurieDataToServerFunc(string className) {

        Debug.Log("AllLocalNurieDataToServerFunc className : " + className);

        // Reset so that the wait at the end compares only this class's saves against this class's
        // queue.
        DornelorNCMBManager.Instance.SaveAsyncSuccessCnt = 0;

        //すでにinquiryKeyがあり,ユーザーデータに記載がある場合
        List<NCMB.NCMBObject> ncmbObjectList = null;
        yield return StartCoroutine(DornelorNCMBManager.Instance.RestoreGetAllNurieDataWhereEqualToInquiryKeyFunc(className, (int)DornelorNCMBManager.SelectInquiryKeyType.eAll, (r) => ncmbObjectList = r));

        //サーバーに存在しているデータ
        List<int> updateServerNurieDataQueList = new List<int>();

        //サーバーにあるデータを更新
        if (ncmbObjectList != null) {
            foreach (NCMB.NCMBObject dataClass in ncmbObjectList) {

                if (dataClass.ContainsKey("nurieNum")) {

                    Debug.Log("obj[nurieNum] : " + dataClass["nurieNum"]);

                    int nurieNum = System.Convert.ToInt32(dataClass["nurieNum"].ToString());
                    int galleryTypeNum = System.Convert.ToInt32(dataClass["galleryTypeNum"].ToString());

                    // Plain and gacha records are filled by different methods; both start their
                    // save and return at once.
                    if (className == DornelorNCMBManager.NCMBNurieDataClassName) {
                        UpdateServerNurieDataFunc(dataClass, nurieNum, galleryTypeNum);
                    } else {
                        UpdateServerGachaNurieDataFunc(dataClass, nurieNum, galleryTypeNum);
                    }


                    // A picture is queued once even if the server holds several records for it.
                    // Queued pictures are not given a new record below.
                    if (!updateServerNurieDataQueList.Contains(nurieNum)) {
                        updateServerNurieDataQueList.Add(nurieNum);
                    }
                }

            }
        }

        //サーバーにはないが端末にあるデータを保存
        foreach (StatusManager.NurieDataClass nurieDataClass in StatusManager.NurieAllDataClassArr) {


            // Picture numbers come from asset names with the "nurie" prefix removed; for example
            // "nurie12" gives 12.
            int nurieNum = System.Convert.ToInt32(nurieDataClass.QAssetName.Replace("nurie", ""));

            if (!updateServerNurieDataQueList.Contains(nurieNum)) {


                NCMB.NCMBObject dataClass = new NCMB.NCMBObject(className);

                if (className == DornelorNCMBManager.NCMBNurieDataClassName) {

                    UpdateServerNurieDataFunc(dataClass, nurieNum, nurieDataClass.QGalleryNum);
                    updateServerNurieDataQueList.Add(nurieNum);

                } else if(className == DornelorNCMBManager.NCMBGachaNurieDataClassName) {

                    // Only Premium gallery pictures get gacha records; other pictures are left
                    // out of the list and so are not waited for.
                    if (nurieDataClass.QGalleryTypeNum == (int)StatusManager.GalleryNameEnum.Premium) {   //ガチャコレモードのみ
                        UpdateServerGachaNurieDataFunc(dataClass, nurieNum, nurieDataClass.QGalleryNum);
                        updateServerNurieDataQueList.Add(nurieNum);
                    }

                }

            }


        }

        // Polls once per frame until SaveAsyncSuccessCnt reaches the queue size. Pictures skipped
        // in UpdateServerNurieDataFunc add to it directly, so they still count toward the total.
        while (DornelorNCMBManager.Instance.SaveAsyncSuccessCnt < updateServerNurieDataQueList.Count) {
            yield return null;
            Debug.Log("save async " + DornelorNCMBManager.Instance.SaveAsyncSuccessCnt + " / " + updateServerNurieDataQueList.Count);
        }

    }


    /// <summary>
    /// Fills a plain puzzle record from local data and starts its save. Uncleared pictures are not
    /// saved; each adds one to SaveAsyncSuccessCnt instead, so the caller's wait can still reach
    /// its total.
    /// </summary>
    void UpdateServerNurieDataFunc(NCMB.NCMBObject obj, int nurieNum, int galleryNum) {


        //nurieNum
        obj["nurieNum"] = nurieNum;


        if (DataManager.Instance.GetIsStageClearFunc(nurieNum)) {
            obj["isClear"] = true;
        } else {
            DornelorNCMBManager.Instance.SaveAsyncSuccessCnt++;
            return;
        }

        DornelorNCMBManager.Instance.SetCommonDataFunc(obj);

        //galleryTypeNum
        obj["galleryTypeNum"] = galleryNum;

        //ナンバー画面解禁フラグ
        if (DataManager.Instance.GetUnlockNurieNumFunc(nurieNum)) {
            obj["canPlay"] = true;
        }

        //ベストタイム
        float bestTime = DataManager.Instance.GetStageClearBestTimeFunc(nurieNum);
        // A zero best time means no time yet and is not written, matching the restore side, which
        // ignores zero.
        if (bestTime > 0) {
            obj["clearBestTime"] = bestTime;
        }

        //色変え解除フラグ
        if (DataManager.Instance.GetUnLockColorEditByNurieNumFunc(nurieNum)) {
            obj["canEditColor"] = true;
        }

        //クリア時の各パーツの色
        if (DataManager.Instance.GetBlockPartsColorNumArr(nurieNum) != null) {
            obj["clearBlockPartsArr"] = DataManager.Instance.GetBlockPartsColorNumArr(nurieNum);
        }

        // Not awaited here; the caller's loop on SaveAsyncSuccessCnt is what waits for it.
        StartCoroutine(DornelorNCMBManager.Instance.SaveAsyncDataFunc(obj));

    }

    /// <summary>
    /// Fills a gacha puzzle record and starts its save; unlike plain records, it is saved whether
    /// or not the picture is cleared. Unlock slots from an existing server record are merged into
    /// the local array, which is then both uploaded and stored locally.
    /// </summary>
    void UpdateServerGachaNurieDataFunc(NCMB.NCMBObject obj, int nurieNum, int galleryNum) {

        //nurieNum
        obj["nurieNum"] = nurieNum;


        //合言葉
        DornelorNCMBManager.Instance.SetCommonDataFunc(obj);


        //galleryTypeNum
        obj["galleryTypeNum"] = galleryNum;

        //ナンバー画面解禁フラグ
        if (DataManager.Instance.GetUnlockNurieNumFunc(nurieNum)) {
            obj["canPlay"] = true;
        }


        //ガチャ(解放パーツ)
        int[] localGachaUnlockPanelArr = DataManager.Instance.GetGachaUnlockPanelNumArrByNurieFunc(nurieNum);
        bool isUpdateUnlockPartsList = false;

        // Only records fetched from the server can already hold unlockNumArr, so a new record
        // skips the merge and uploads the local array as it is. Example: server [0,1] and local
        // [1,0] upload [1,1].
        if (obj.ContainsKey("unlockNumArr") && obj["unlockNumArr"].GetType() == typeof(ArrayList)) {

            ArrayList unlockArr = (ArrayList)obj["unlockNumArr"];

            for (int i = 0; i < unlockArr.Count; i++) {

                if (System.Convert.ToInt32(unlockArr[i]) == 1) {
                    localGachaUnlockPanelArr[i] = 1;
                    isUpdateUnlockPartsList = true;
                }
            }

        }

        obj["unlockNumArr"] = localGachaUnlockPanelArr;


        obj.ACL = DornelorNCMBManager.Instance.GetACLFunc();

        if (isUpdateUnlockPartsList) {
            DataManager.Instance.SetGachaUnlockPanelNumArrByNurieFunc(nurieNum, localGachaUnlockPanelArr);
        }

        StartCoroutine(DornelorNCMBManager.Instance.SaveAsyncDataFunc(obj));


    }

    /// <summary>
    /// ユーザーデータの更新
    /// </summary>
    /// <returns>The user data func.</returns>
    IEnumerator UpdateServerUserDataFunc() {

        // The user-data save is awaited, so the caller's final counter reset runs after it.
        DornelorNCMBManager.Instance.SaveAsyncSuccessCnt = 0;


        //ユーザーデータ
        string className = DornelorNCMBManager.NCMBUserDataClassName;

        NCMB.NCMBObject obj = null;
        // An existing user-data record is reused, so repeat uploads update it. When none comes
        // back, a new record is made below.
        yield return StartCoroutine(DornelorNCMBManager.Instance.IsExitUserDataInServerFunc(className, (int)DornelorNCMBManager.SelectInquiryKeyType.eAll, (data) => obj = data));

        if (obj == null) {
            Debug.Log("既存ユーザーデータなし");
            obj = new NCMB.NCMBObject(className);
        } else {
            Debug.Log("既存ユーザーデータあり");
        }


        DornelorNCMBManager.Instance.SetCommonDataFunc(obj);


        //デイリーボーナススタンプ
        int dailyBonusStampNum = DataManager.Instance.GetDailyBonusStampTotalNumFunc();

        // Zero totals are not written, so an existing record keeps its server value rather than
        // being set to zero.
        if (dailyBonusStampNum > 0) {
            obj["dailyBonusStampNum"] = dailyBonusStampNum;
        }


        //ガチャ券の数
        int gachaTicketNum = DataManager.Instance.GetTotalTicketNumFunc();
        if (gachaTicketNum > 0) {
            obj["gachaTicketNum"] = gachaTicketNum;
        }


        obj.ACL = DornelorNCMBManager.Instance.GetACLFunc();


        yield return StartCoroutine(DornelorNCMBManager.Instance.SaveAsyncDataFunc(obj));


    }




    /// <summary>
    /// Disabling the object stops the upload partway, including the wait loops and any saves
    /// started from this object.
    /// </summary>
    void OnDisable() {
        StopAllCoroutines();
    }


}
