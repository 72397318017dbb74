/*
 * Keeps one installation id per device and mirrors it on the logged-in NCMB user. The local id
 * comes from DataManager, and a UUID is generated and stored when none is saved yet.
 * SaveToServerInstallationFunc waits for a login, fetches the local id and saves it on
 * CurrentUser. CheckInstallationIDFunc compares the local and server ids and calls its action only
 * when they match, saving first when the server value is empty. GetServerInstallationIdFunc reads
 * the server value without waiting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NCMB;
using System;
using System.Data;

/// <summary>
/// アプリ側の端末の Installation ID と サーバー側の Installation ID の照合を行う
/// </summary>
public class DornelorNCMBInstallationIdManager : MonoBehaviour {
	void Start () {
	}

	/// <summary>
	/// サーバーに端末のInstallationIDを保存する
	/// </summary>
	public IEnumerator SaveToServerInstallationFunc(Action action) {
		Debug.LogWarning ("SaveToServerInstallationFunc");
		// This empty default is always replaced by the result of GetLocalInstallationIdFunc before
		// it is used.
		string installationObjectId = "";
		// ログイン済みであることを検査
		while (NCMBUser.CurrentUser == null) {
			Debug.LogWarning ("NCMBUser.CurrentUser : " + NCMBUser.CurrentUser);
            // ログイン出来る前（サインイン）に一度このメソッドは呼ばれる
            // ログインが完了して呼ばれるまで待つ
            yield return null;
		}
		yield return StartCoroutine(GetLocalInstallationIdFunc((string r) => {
            installationObjectId = r;
        }));

		Debug.Log ("1 SaveToServerInstallationFunc installationObjectId : " + installationObjectId);
		Debug.Log ("1 SaveToServerInstallationFunc NCMBUser.CurrentUser: " + NCMBUser.CurrentUser);
		// The field is set on the local CurrentUser first, then sent by SaveAsync.
		NCMBUser.CurrentUser [DornelorNCMBManager.NCMBInstallationObjectId] = installationObjectId;
		NCMBUser.CurrentUser.SaveAsync ((NCMBException e) => {
            if (e != null)
            {
                //保存に失敗した場合の処理
                Debug.Log ("installation 登録に失敗: " + e.ErrorMessage);
                // A failed save stops every coroutine on this component, including other pending
                // checks, and action is not called.
                StopAllCoroutines();
            }else{
                //保存に成功した場合の処理
                if (action != null) {
                    action();
                }
            	Debug.Log ("2 SaveToServerInstallationFunc NCMBUser.CurrentUser[installationObjectId] : " + NCMBUser.CurrentUser[DornelorNCMBManager.NCMBInstallationObjectId]);
            }
        }
        );
	}

	/// <summary>
	/// サーバー側に保存されているInstallationIDがアプリ側に保存されているID(PlayerPrefs)と同じかどうか検査する
	/// </summary>
	public IEnumerator CheckInstallationIDFunc(Action action	) {
		string installationObjectID = "";

		// 端末のInstallationIDを取得
		yield return null;
		yield return StartCoroutine(GetLocalInstallationIdFunc((string r) => {
             installationObjectID = r;
         }));
		Debug.Log ("installationObjectID : " + installationObjectID);

		// With no user or no key, nothing happens and action is never called.
		if (NCMBUser.CurrentUser != null && NCMBUser.CurrentUser.ContainsKey(DornelorNCMBManager.NCMBInstallationObjectId)) {
			Debug.LogWarning ("installationObjectID Equals " + installationObjectID.Equals (NCMBUser.CurrentUser [DornelorNCMBManager.NCMBInstallationObjectId]));

			// サーバーにInstallationObjectIdが登録されていないなら登録
			if (NCMBUser.CurrentUser [DornelorNCMBManager.NCMBInstallationObjectId] == null 
				|| NCMBUser.CurrentUser [DornelorNCMBManager.NCMBInstallationObjectId].ToString () == "") {
				// The save sets the field on CurrentUser before its async save starts, so the
				// comparison below already sees the local id.
				yield return SaveToServerInstallationFunc (null);
			}
			// string.Equals(object) is true only for a string with the same characters. A mismatch
			// only logs, and action is skipped.
			if (!installationObjectID.Equals (NCMBUser.CurrentUser [DornelorNCMBManager.NCMBInstallationObjectId])) {
				Debug.LogWarning (
					"installationObjectID app : server = "
					+ installationObjectID + " : " + NCMBUser.CurrentUser [DornelorNCMBManager.NCMBInstallationObjectId]);
			} else {
				if (action != null) {
					action ();
				}
			}
		}
	}


	/// <summary>
	/// 端末のInstallationIDを取得する
	/// 
	///	NCMB.NCMBInstallationの Instance.DeviceTokenだと
	///	iOSでプッシュ通知を送る際の端末トークンになってしまう。
	///	DeviceTokenとInstallationIDは違う。
	///	InstallationIDを参照するには  NCMB.NCMBUser.InstallationIdAsync()
	/// </summary>
	/// <returns>The installation identifier func.</returns>
	public IEnumerator GetLocalInstallationIdFunc(Action<string> action = null) {
		Debug.Log ("GetInstallationIdFunc----------- ");
		Debug.Log ("DataManager.Instance : " + DataManager.Instance);
		string installationObjectId = DataManager.Instance.GetInstallationIdFunc ();
		Debug.Log ("GetInstallationIDFunc string.IsNullOrEmpty(installationObjectID): " + string.IsNullOrEmpty (installationObjectId));
		Debug.Log ("GetInstallationIDFunc installationObjectID : " + installationObjectId);
		// A null or empty value means no id has been stored on this device yet.
		if (string.IsNullOrEmpty (installationObjectId)) {
			// NIFCLOUDのInstallationIDと同様の形式のUUIDを生成し、PlayerPrefsに保存
			installationObjectId = DornelorNCMBManager.Instance.GenUUIDFunc ();
			DataManager.Instance.SetInstallationIdFunc (installationObjectId);
			Debug.Log ("3 GetInstallationIDFunc installationObjectID : " + installationObjectId);
			// ここでキーが保存できているか再取得して検査する 
			yield return null;
			Debug.Log ("4 GetInstallationIDFunc installationObjectID : " + DataManager.Instance.GetInstallationIdFunc ());
		}
		Debug.Log ("installationObjectID : " + installationObjectId);
		if (action != null) {
			action (installationObjectId);
		}
	}


	/// <summary>
	/// サーバーに登録しているInstallationObjectIDを取得する
	/// </summary>
	/// <returns>The server installation identifier func.</returns>
	public string GetServerInstallationIdFunc() {
		if (NCMBUser.CurrentUser != null 
			&& NCMBUser.CurrentUser.ContainsKey(DornelorNCMBManager.NCMBInstallationObjectId)) {
			// Convert.ToString turns a null field value into an empty string.
			return Convert.ToString (NCMBUser.CurrentUser [DornelorNCMBManager.NCMBInstallationObjectId]);
		}
		// A missing user or a missing key also yields an empty string.
		return string.Empty;
	}

}
