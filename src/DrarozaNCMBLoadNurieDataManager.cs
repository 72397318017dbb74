using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Nifty版サーバー上にあるぬりえデータから端末に保存されている塗ったデータを取得
/// </summary>
public class DrarozaNCMBLoadNurieDataManager : MonoBehaviour {


    // Use this for initialization
    void Start() {

    }


    /// <summary>
    /// Nifty版サーバー上にあるぬりえデータから端末に保存されている塗ったデータを取得
    /// </summary>
    /// <returns>The nurie data from server func.</returns>
    /// <param name="nurieNum">Nurie number.</param>
    /// <param name="action">Action.</param>
    public IEnumerator LoadNurieDataFromServerFunc(int nurieNum, System.Action<int[]> action) {

        string className = DornelorNCMBManager.NCMBNurieDataClassName;

        bool isAsyncEnd = false;

        Debug.Log("NCMBUser.CurrentUser.UserName : " + NCMB.NCMBUser.CurrentUser.UserName);

        NCMB.NCMBQuery<NCMB.NCMBObject> query = new NCMB.NCMBQuery<NCMB.NCMBObject>(className);
        // Looks up by the logged-in user name, so a user must be logged in before this is called.
        query.WhereEqualTo("userName", NCMB.NCMBUser.CurrentUser.UserName);
        query.WhereEqualTo("nurieNum", nurieNum);
        query.FindAsync((List<NCMB.NCMBObject> objList, NCMB.NCMBException e) => {

            if (e == null) {
                //検索成功した場合の処理

                Debug.Log("objList.Count:" + objList.Count);
                foreach (NCMB.NCMBObject obj in objList) {
                    Debug.Log("objectId:" + obj.ObjectId);
                }

                if (objList.Count > 0) {

                    // A record with no color array, or with one stored in another shape (an older
                    // comma-joined string), gives null, as no record does.
                    if (objList[0].ContainsKey("clearBlockPartsArr") && objList[0]["clearBlockPartsArr"] is ArrayList) {

                        // The array comes back as an ArrayList, so each element must convert to
                        // an int or the conversion throws.
                        ArrayList clearBlockPartsArrayList = (ArrayList)objList[0]["clearBlockPartsArr"];

                        int[] clearBlockParts = new int[clearBlockPartsArrayList.Count];

                        for (int i=0; i< clearBlockPartsArrayList.Count; i++) {
                            clearBlockParts[i] = System.Convert.ToInt32(clearBlockPartsArrayList[i]);
                        }

                        if (action != null) action(clearBlockParts);

                    } else {
                        if (action != null) action(null);
                    }


                } else {
                    if (action != null) action(null);
                }

            } else {

                //検索失敗した場合、エラー処理
                Debug.LogWarning("e.Message:" + e.Message);

                if (action != null) action(null);

            }

            isAsyncEnd = true;

        });


        // The callback runs outside this coroutine, so the flag keeps the coroutine alive until
        // the query answers.
        while (!isAsyncEnd) {

            yield return null;

        }


    }


}
