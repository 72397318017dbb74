/*
 * Writes per-user values to the NCMB server for the logged-in user. The inquiry key is set on the
 * user object itself and retried by the coroutine calling itself again. Ticket, stamp and
 * last-login values go into a separate user data record found through DornelorNCMBManager. That
 * record is created when missing, given common data and an ACL, then saved. Each coroutine shows a
 * loading object while it works and destroys it after the save has ended.
 */
using NCMB;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Common.Manager;

/// <summary>
/// ユーザーデータセーブ
/// </summary>
public class DrarozaNCMBSaveUserDataManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}

	/// <summary>
	/// サーバーにデータをセーブ【問合せ番号】
	/// </summary>
	public IEnumerator SaveInquiryKeyForServerFunc (int retryCnt) {
		// Unlike the other coroutines, this one waits for login instead of ending, and it has no
		// timeout.
		while(NCMBUser.CurrentUser == null){
			yield return null;
		}

		// Starting from 0, the calls with retryCnt 0 to 3 each try to save, and the fifth call,
		// with 4, shows the error dialog and stops, so there are four attempts in all.
		if(retryCnt > 3){
			StatusManager.Instance.ShowCommonDialogFunc("通信エラー server error.\nno save.inq data.", true);
			yield break;
		}

		GameObject nowLoadingGo = StatusManager.Instance.ShowNowLoadingFunc();

		bool isAsyncEnd = false;
		bool isSuccess = false;

		string inquiryKey = PurchaseManager.Instance.GetInquiryKey();

		NCMBUser.CurrentUser[DornelorNCMBManager.NCMBInquiryKey] = inquiryKey;

		NCMBUser.CurrentUser.SaveAsync((NCMBException error) => {
			if (error == null) {
				isSuccess = true;
			}

			isAsyncEnd = true;
		});

		// The save callback sets isAsyncEnd on success and failure alike, so this wait ends once
		// the callback has run, whatever the result.
		while(isAsyncEnd == false){
			yield return null;
		}

		if(isSuccess == false){
			retryCnt++;
			// Retries as a nested coroutine and waits for it; this call's loading object stays
			// shown until the nested call is done, and is destroyed after that.
			yield return StartCoroutine(SaveInquiryKeyForServerFunc(retryCnt));
		}

		if(nowLoadingGo){
			Destroy(nowLoadingGo);
		}
	}

	/// <summary>
	/// サーバーにデータをセーブ【合計チケット数】
	/// </summary>
	public IEnumerator SaveTotalTicketNumFunc () {
		if(NCMBUser.CurrentUser == null){
			Debug.LogWarning("ログインして下さい");
			yield break;
		}

		GameObject nowLoadingGo = StatusManager.Instance.ShowNowLoadingFunc();

		string dataClassName = DornelorNCMBManager.NCMBUserDataClassName;

		NCMBObject dataClass = null;

		yield return StartCoroutine(DornelorNCMBManager.Instance.IsExitUserDataInServerFunc(dataClassName, 0, (NCMBObject data) => {
			dataClass = data;
		}));

		if(dataClass == null){
			Debug.Log("既存ユーザーデータなし");
			dataClass = new NCMBObject(dataClassName);
		}else{
			Debug.Log("既存ユーザーデータあり");
		}

		DornelorNCMBManager.Instance.SetCommonDataFunc(dataClass);

		// The total ticket count is read from local data at the moment of saving.
		dataClass["gachaTicketNum"] = DataManager.Instance.GetTotalTicketNumFunc();

		dataClass.ACL = DornelorNCMBManager.Instance.GetACLFunc();

		yield return StartCoroutine(DornelorNCMBManager.Instance.SaveAsyncDataFunc(dataClass, 0));

		if(nowLoadingGo){
			Destroy(nowLoadingGo);
		}
	}

	/// <summary>
	/// サーバーにデータをセーブ【合計スタンプ数】
	/// </summary>
	public IEnumerator SaveTotalStampNumFunc () {
		if(NCMBUser.CurrentUser == null){
			Debug.LogWarning("ログインして下さい");
			yield break;
		}

		GameObject nowLoadingGo = StatusManager.Instance.ShowNowLoadingFunc();

		string dataClassName = DornelorNCMBManager.NCMBUserDataClassName;

		NCMBObject dataClass = null;

		yield return StartCoroutine(DornelorNCMBManager.Instance.IsExitUserDataInServerFunc(dataClassName, 0, (NCMBObject data) => {
			dataClass = data;
		}));

		if(dataClass == null){
			Debug.Log("既存ユーザーデータなし");
			dataClass = new NCMBObject(dataClassName);
		}else{
			Debug.Log("既存ユーザーデータあり");
		}

		DornelorNCMBManager.Instance.SetCommonDataFunc(dataClass);

		dataClass["dailyBonusStampNum"] = DataManager.Instance.GetDailyBonusStampTotalNumFunc();

		// The ticket total is saved together with the stamp total, so this coroutine also updates
		// gachaTicketNum.
		dataClass["gachaTicketNum"] = DataManager.Instance.GetTotalTicketNumFunc();

		dataClass.ACL = DornelorNCMBManager.Instance.GetACLFunc();

		yield return StartCoroutine(DornelorNCMBManager.Instance.SaveAsyncDataFunc(dataClass, 0));

		if(nowLoadingGo){
			Destroy(nowLoadingGo);
		}
	}

	/// <summary>
	/// サーバーにデータをセーブ【最終ログインした日付】
	/// </summary>
	public IEnumerator SaveAutoLoginDateToServerFunc (System.Action<bool> action = null) {
		Debug.Log("SaveAutoLoginDateToServerFunc");

		if(NCMBUser.CurrentUser == null){
			Debug.LogWarning("ログインして下さい");
			yield break;
		}

		GameObject nowLoadingGo = StatusManager.Instance.ShowNowLoadingFunc();

		string dataClassName = DornelorNCMBManager.NCMBUserDataClassName;
		Debug.Log("SaveAutoLoginDateToServerFunc className : " + dataClassName);

		NCMBObject dataClass = null;

		yield return StartCoroutine(DornelorNCMBManager.Instance.IsExitUserDataInServerFunc(dataClassName, 0, (NCMBObject data) => {
			dataClass = data;
		}));

		if(dataClass == null){
			Debug.Log("SaveAutoLoginDateToServerFunc 既存ユーザーデータなし");
			dataClass = new NCMBObject(dataClassName);
		}else{
			Debug.Log("SaveAutoLoginDateToServerFunc 既存ユーザーデータあり");
		}

		DornelorNCMBManager.Instance.SetCommonDataFunc(dataClass);

		// Japan time (UTC+9) with its +09:00 offset, whatever the device's time zone.
		dataClass["autoLoginDate"] = System.DateTime.UtcNow.AddHours(9).ToString("s") + "+09:00";
		Debug.Log("2 SaveAutoLoginDateToServerFunc");

		dataClass.ACL = DornelorNCMBManager.Instance.GetACLFunc();

		yield return StartCoroutine(DornelorNCMBManager.Instance.SaveAsyncDataFunc(dataClass, 0));

		// action is called with true once the save coroutine has ended, and its result is not
		// checked here; when no user is logged in, action is never called.
		if(action != null){
			action(true);
		}

		if(nowLoadingGo){
			Destroy(nowLoadingGo);
		}
	}
}
