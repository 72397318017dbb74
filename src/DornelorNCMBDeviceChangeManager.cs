/*
 * Runs the device-change flow against NCMB. Every step first finds the user-data record whose
 * inquiry key equals the local purchase key, using a shared lookup that tries up to three times.
 * With that record it can check whether seven days have passed since the stored change date, or
 * store the server's current time as that date. After the item store closes, it can also log out,
 * overwrite the local login id and log in as the found user to restore all data. DeviceChangeFunc
 * uploads all local data before it shows the item store dialog. Every coroutine stops when the
 * component is disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NCMB;
using System;
using Common.Manager;

/// <summary>
/// NCMB機種変更の処理を行う
/// </summary>
public class DornelorNCMBDeviceChangeManager : MonoBehaviour {

	void Start () {
		
	}

	/// <summary>
	/// 機種変更可能か検査する
	/// </summary>
	/// <returns>引き継ぎ番号の最終変更日から7日経過していれば機種変更可能</returns>
	/// <param name="action">Action bool 機種変更可能かどうか, TimeSpan : 現在時間 - 引き継ぎ番号の最終変更日</param>
	public IEnumerator CanDeviceChangeFunc(Action<bool, TimeSpan> action) {
		// Both results start from safe defaults, so a failed or empty lookup (obj null) reports
		// false with a zero span.
		bool canDeviceChange = false;
        TimeSpan span = TimeSpan.Zero;

        NCMBObject obj = null;
		string inquiryKey = Common.Manager.PurchaseManager.Instance.GetInquiryKey ();
		Debug.Log ("inquiryKey : " + inquiryKey);
		yield return StartCoroutine(GetUserWhereEqualToInquiryKeyFunc(inquiryKey,0,(NCMBObject r) => {
			obj = r;
		}));
		if(obj != null) {
			Debug.Log ("obj.ContainsKey(DornelorNCMBManager.NCMBDeviceChangeOutputDate) : " + obj.ContainsKey(DornelorNCMBManager.NCMBDeviceChangeOutputDate).ToString());
			if (obj.ContainsKey (DornelorNCMBManager.NCMBDeviceChangeOutputDate)) {
				Debug.Log ("obj[DornelorNCMBManager.NCMBDeviceChangeOutputDate] : " + obj [DornelorNCMBManager.NCMBDeviceChangeOutputDate]);
				// An empty stored date counts as never set, so the change is allowed at once and
				// the span stays zero.
				if (obj [DornelorNCMBManager.NCMBDeviceChangeOutputDate].ToString () == "") {
					canDeviceChange = true;
					if (action != null) {
						action (canDeviceChange, span);
					}
					yield break;
				}

				// The value written by SaveOpenItemStoreOutputDateForServer uses the sortable "s"
				// format, which parses back here.
				DateTime lastDateDeviceChange = DateTime.Parse (obj [DornelorNCMBManager.NCMBDeviceChangeOutputDate].ToString ());
				Debug.Log ("lastDateDeviceChange : " + lastDateDeviceChange);
				DateTime nowDate = System.DateTime.MinValue;
				// A TimeCheckManager must be present in the scene for the server time to be
				// fetched.
				TimeCheckManager timeCheck = FindObjectOfType<TimeCheckManager> ();
				yield return StartCoroutine (timeCheck.GetNowTimeFunc (
					(DateTime r) => {
						    nowDate = r;
					    }
				    ));

				// サーバー現在時刻の取得に失敗していたら処理をとめる
				if (nowDate != System.DateTime.MinValue) {
					span = nowDate - lastDateDeviceChange;
					// Days counts whole days only, so six days and 23 hours gives 6 and keeps the
					// change blocked, while seven full days allows it. If the server time stays
					// MinValue, the result stays false and the span stays zero.
					if (span.Days >= 7) {
						canDeviceChange = true;
					}
					Debug.Log ("span : " + span);
					Debug.Log ("span.Days : " + span.Days);
				}
			} else {
				// A record that has no date key at all allows the change.
				canDeviceChange = true;
			}
		}
		if (action != null) {
			action (canDeviceChange,span);
		}
	}

	/// <summary>
	/// 機種変更時の処理
	/// </summary>
	public void DeviceChangeFunc() {
		StartCoroutine(DeviceChangeStepFunc());
	}
	IEnumerator DeviceChangeStepFunc() {
		// The nested coroutine runs to completion, so all local data is on the server before the
		// item store dialog opens.
		yield return DeviceChangeBeforeOpenAppCItemStoreStepFunc();
		FindObjectOfType<PurchaseManager> ().ShowDialogChangeDeviceItemStoreOutputFunc();
	}

	/// <summary>
	/// 機種変更時 iOSはAppCItemStore読み込み後に呼ぶ
	/// </summary>
	IEnumerator DeviceChangeBeforeOpenAppCItemStoreStepFunc() {
		DrarozaNCMBAllSaveDataForServerManager all = FindObjectOfType<DrarozaNCMBAllSaveDataForServerManager> ();
		yield return all.StartCoroutine (all.AllLocalDataToServerFunc());
	}

	/// <summary>
	/// 機種変時にAppCItemStore終了後に呼ぶ
	/// </summary>
	public IEnumerator DeviceChangeAfterAppCItemStoreEndFunc() {
		// The loading indicator is also hidden when the step ends early, because a yield break
		// there still finishes the nested coroutine normally.
		DornelorNCMBManager.Instance.ShowServerNowLoadingFunc ();
		yield return StartCoroutine (DeviceChangeAfterAppCItemStoreEndStep1Func ());
		DornelorNCMBManager.Instance.HideServerNowLoadingFunc ();
	}
	IEnumerator DeviceChangeAfterAppCItemStoreEndStep1Func() {
		NCMBObject obj = null;
		string inquiryKey = Common.Manager.PurchaseManager.Instance.GetInquiryKey ();
		Debug.Log ("inquiryKey : " + inquiryKey);
		yield return StartCoroutine(GetUserWhereEqualToInquiryKeyFunc(inquiryKey,0,(NCMBObject r) => {
			obj = r;
		}));
		// If no record is found, or the lookup gave up, the local login is left untouched.
		if(obj == null) {
			yield break;
		}
		Debug.Log ("obj : " + obj);
		Debug.Log ("obj.name : " + obj["userName"]);

		//ログアウト処理
		if(NCMBUser.CurrentUser != null) {
			NCMBUser.LogOutAsync (delegate(NCMBException e) {});
		}

		// NCMBUser.CurrentUserのnullを検査してるのはこの中間地点もnull検査しないとLog inが上手く行かないのでここに記述してる
		while(NCMBUser.CurrentUser != null) {
			yield return null;
		}

		// The old name is only logged and takes no part in the switch.
		string oldUserName = DataManager.Instance.GetLoginIdFunc ();
		Debug.Log ("oldUserName : " + oldUserName);
		string newUserName = obj ["userName"].ToString ();
		Debug.Log ("newUserName : " + newUserName);

		// ユーザー名を上書き
		DataManager.Instance.SetLoginIdFunc (newUserName);

		// ユーザー名のバックアップを上書き
		DataManager.Instance.SetLoginIdBackUpFunc (newUserName);

		// The found user's name is used as both the user name and the password.
		NCMBUser.LogInAsync (newUserName, newUserName, delegate(NCMBException e) {
			if(e == null) {
				// ユーザーが見つかったらすべてのデータを復元
				DornelorNCMBRestoreDataFromServerManager restore = FindObjectOfType<DornelorNCMBRestoreDataFromServerManager> ();
				// The restore runs on this component, so disabling it through OnDisable would
				// cancel the restore.
				StartCoroutine(restore.RestoreAllDataFromServerToLocalFunc());
			} else {
				// ログインIDは上書き済みなので、再起動時の自動ログインで新しいユーザーにログインしてデータを復元する
				StatusManager.Instance.ShowCommonDialogFunc("通信エラー server error.\nno login.\n" + e.ErrorMessage,true);
			}
		});
	}

	/// <summary>
	/// inquiryKeyの値が一致するユーザーを取得する
	/// </summary>
	/// <returns>The user from inquiry key func.</returns>
	/// <param name="inquiryKey">Inquiry key.</param>
	/// <param name="retryCnt">Retry count.</param>
	/// <param name="action">Action.</param>
	IEnumerator GetUserWhereEqualToInquiryKeyFunc(string inquiryKey,int retryCnt,Action<NCMBObject> action) {
		Debug.Log ("GetUserWhereEqualToInquiryKeyFunc");
		// The count is raised before the check. A call with 0 therefore allows attempts 1 to 3,
		// and the fourth call shows the error dialog without calling action, which leaves the
		// caller's result null.
		retryCnt++;
		if(retryCnt > 3) {
			StatusManager.Instance.ShowCommonDialogFunc("通信エラー server error.\nno get user data.inq data.",true);
			yield break;
		}

		bool isAsyncSuccess = false;
		bool isAsyncEnd = false;
		// This line reads CurrentUser, so a logged-in user is required here.
		Debug.Log ("NCMBUser.CurrentUser.UserName : " + NCMBUser.CurrentUser.UserName);
		// NCMBに保存したデータを読み込む
		NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>(DornelorNCMBManager.NCMBUserDataClassName);

		// 検索キーをNCMBInquiryKeyに
		query.WhereEqualTo (DornelorNCMBManager.NCMBInquiryKey,inquiryKey);

		// Only the first match is passed on. An empty list passes null but still counts as a
		// success, so no retry follows. Only an exception leaves isAsyncSuccess false.
		query.FindAsync ((List<NCMBObject> objList ,NCMBException e) => {
			if(e == null) {
				Debug.Log ("IsExitUserDataInServerFunc objList.Count : " + objList.Count);
				isAsyncSuccess = true;
				foreach (NCMBObject o in objList) {
					Debug.Log("objectId:" + o.ObjectId);
				}
				if(objList.Count != 0) {
					if (action != null) {
						action(objList[0]);
					}
				}else {
					if(action != null) {
						action(null);
					}
				}
			}else {
				Debug.LogWarning ("e.Message:" + e.Message);
			}

			isAsyncEnd = true;
		});

		// This loop polls once per frame until the callback sets isAsyncEnd.
		while (!isAsyncEnd) {
			yield return null;
		}
		// 失敗時は結果を返さず、リトライの終了を待つ
		if (!isAsyncSuccess) {
			// The retry carries the raised count and delivers the result to action itself.
			yield return StartCoroutine(GetUserWhereEqualToInquiryKeyFunc(inquiryKey,retryCnt,action));
		}
	}

	/// <summary>
	/// 機種変更用引き継ぎ番号の変更日時をNCMBに保存する
	/// </summary>
	/// <returns></returns>
	public IEnumerator SaveOpenItemStoreOutputDateForServer() {
		NCMBObject obj = null;
		string inquiryKey = Common.Manager.PurchaseManager.Instance.GetInquiryKey ();
		Debug.Log ("inquiryKey : " + inquiryKey);
		yield return StartCoroutine(GetUserWhereEqualToInquiryKeyFunc(inquiryKey,0,(NCMBObject r) => {
			obj = r;
			}));
		if(obj == null) {
			yield break;
		}
		DateTime nowTime = System.DateTime.MinValue;
		TimeCheckManager timeCheck = FindObjectOfType<TimeCheckManager> ();
		yield return StartCoroutine (timeCheck.GetNowTimeFunc (
			(DateTime r) => {
				nowTime = r;
				}
			));
		Debug.Log ("nowTime : " + nowTime);
		// サーバー現在時刻の取得に失敗していたら処理をとめる
		if (nowTime != System.DateTime.MinValue) {
			// The sortable "s" format lets CanDeviceChangeFunc parse this value back.
			obj [DornelorNCMBManager.NCMBDeviceChangeOutputDate] = nowTime.ToString ("s");
			// The coroutine does not wait for this save; it ends right after starting it.
			obj.SaveAsync (delegate(NCMBException e) {
				if (e == null) {
					Debug.Log ("SaveOpenItemStoreOutputDateForServer success");
				}
			});
		}
	}


	/// <summary>
	/// Only the coroutines are stopped, so callbacks from NCMB calls that are already pending may
	/// still run.
	/// </summary>
	private void OnDisable() {
		StopAllCoroutines ();
	}

}
