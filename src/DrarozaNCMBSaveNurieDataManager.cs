/*
 * Saves or resets one coloring picture's record on the NCMB server for the logged-in user. Every
 * public coroutine follows the same order. It stops if no user is logged in, shows a loading
 * object and looks up the picture's record through DornelorNCMBManager, creating a new object if
 * none exists. It then applies the common data, sets its own fields, attaches the ACL, waits for
 * the save and destroys the loading object. The two reset coroutines instead stop without saving
 * when no record exists. Two record classes are used: picture data and gacha unlock data.
 */
using NCMB;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ぬりえデータセーブ
/// </summary>
public class DrarozaNCMBSaveNurieDataManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}

	/// <summary>
	/// サーバーにデータをセーブ【ぬりえデータ】※サーバーにデータが無い場合は作る
	/// </summary>
	/// <param name="nurieNum">ぬりえ番号</param>
	/// <param name="clearBlockPartsNumArr">クリア完了したブロックパーツ番号配列</param>
	/// <returns></returns>
	public IEnumerator SaveNurieDataToServerFunc (int nurieNum, int[] clearBlockPartsNumArr) {
		// Callers yield on this coroutine; without a logged-in user it only warns and ends, before
		// any loading object is shown.
		if(NCMBUser.CurrentUser == null){
			Debug.LogWarning("ログインして下さい");
			yield break;
		}

		GameObject nowLoadingGo = ShowNowLoadingFunc();

		string dataClassName = DornelorNCMBManager.NCMBNurieDataClassName;

		NCMBObject dataClass = null;

		// Waits until the lookup coroutine finishes; dataClass keeps null unless the callback
		// passes it a record.
		yield return StartCoroutine(DornelorNCMBManager.Instance.IsExitNurieDataInServerFunc(dataClassName, nurieNum, 0, (NCMBObject data) => {
			dataClass = data;
		}));

		if(dataClass == null){
			Debug.Log("既存ぬりえデータなし　nurieNum : " + nurieNum);
			// With no record yet, a new object of the same class is filled in and saved, which
			// creates the record on the server.
			dataClass = new NCMBObject(dataClassName);
		}else{
			Debug.Log("既存ぬりえデータあり　nurieNum : " + nurieNum);
		}

		// Applied to new and found records alike, before the picture fields are set.
		DornelorNCMBManager.Instance.SetCommonDataFunc(dataClass);

		dataClass["nurieNum"] = nurieNum;
		// The whole array replaces the stored one; nothing is merged with earlier cleared parts.
		dataClass["clearBlockPartsArr"] = clearBlockPartsNumArr;
		dataClass["isClear"] = true;
		dataClass["galleryTypeNum"] = StatusManager.Instance.ConvertGalleryTypeToNumFunc(StatusManager.SelectGalleryTypeName);
		// The best time is read from local data at the moment of saving.
		dataClass["clearBestTime"] = DataManager.Instance.GetStageClearBestTimeFunc(nurieNum);

		dataClass.ACL = DornelorNCMBManager.Instance.GetACLFunc();

		// Waits for the save, so the loading object stays up until the save has ended.
		yield return StartCoroutine(DornelorNCMBManager.Instance.SaveAsyncDataFunc(dataClass, 0));

		// Unity's overloaded check is false both for null and for an already destroyed object.
		if(nowLoadingGo){
			Destroy(nowLoadingGo);
		}
			
	}

	/// <summary>
	/// サーバーにデータをセーブ【ぬりえ】ガチャ解放ブロック番号配列数値
	/// </summary>
	/// <param name="nurieNum">Nurie number.</param>
	/// <param name="unlockNumArr">Unlock number arr.</param>
	public IEnumerator SaveGachaUnlockNumArrByNurieDataToServerFunc (int nurieNum, int[] unlockNumArr) {
		if(NCMBUser.CurrentUser == null){
			Debug.LogWarning("ログインして下さい");
			yield break;
		}

		GameObject nowLoadingGo = ShowNowLoadingFunc();

		bool canPlay = true;

		string unlockNumStr = "";

		// Puts commas only between entries, so [1,0,2] gives "1,0,2". Any entry of 0 clears
		// canPlay, so that array saves canPlay false, while an empty array leaves canPlay true.
		for(int i = 0; i < unlockNumArr.Length; i++){
			unlockNumStr += unlockNumArr[i];

			if(i != unlockNumArr.Length - 1){
				unlockNumStr += ",";
			}

			if(unlockNumArr[i] == 0){
				canPlay = false;
			}
		}

		string dataClassName = DornelorNCMBManager.NCMBGachaNurieDataClassName;

		NCMBObject dataClass = null;

		yield return StartCoroutine(DornelorNCMBManager.Instance.IsExitNurieDataInServerFunc(dataClassName, nurieNum, 0, (NCMBObject data) => {
			dataClass = data;
		}));

		if(dataClass == null){
			Debug.Log("既存ぬりえデータなし　nurieNum : " + nurieNum);
			dataClass = new NCMBObject(dataClassName);
		}else{
			Debug.Log("既存ぬりえデータあり　nurieNum : " + nurieNum);
		}

		DornelorNCMBManager.Instance.SetCommonDataFunc(dataClass);

		dataClass["nurieNum"] = nurieNum;
		// Like the clear list, the unlock numbers are stored as the array itself; the joined
		// string is not saved.
		dataClass["unlockNumArr"] = unlockNumArr;
		dataClass["canPlay"] = canPlay;
		dataClass["galleryTypeNum"] = StatusManager.Instance.ConvertGalleryTypeToNumFunc(StatusManager.SelectGalleryTypeName);

		dataClass.ACL = DornelorNCMBManager.Instance.GetACLFunc();

		yield return StartCoroutine(DornelorNCMBManager.Instance.SaveAsyncDataFunc(dataClass, 0));

		if(nowLoadingGo){
			Destroy(nowLoadingGo);
		}
	}

	/// <summary>
	/// サーバーにデータをセーブ【ぬりえ】ツイート完了したか
	/// </summary>
	/// <param name="nurieNum">Nurie number.</param>
	public IEnumerator SaveIsTweetCompByNurieToServerFunc (int nurieNum) {
		if(NCMBUser.CurrentUser == null){
			Debug.LogWarning("ログインして下さい");
			yield break;
		}

		GameObject nowLoadingGo = ShowNowLoadingFunc();

		string dataClassName = DornelorNCMBManager.NCMBNurieDataClassName;

		NCMBObject dataClass = null;

		yield return StartCoroutine(DornelorNCMBManager.Instance.IsExitNurieDataInServerFunc(dataClassName, nurieNum, 0, (NCMBObject data) => {
			dataClass = data;
		}));

		if(dataClass == null){
			Debug.Log("既存ぬりえデータなし　nurieNum : " + nurieNum);
			dataClass = new NCMBObject(dataClassName);
		}else{
			Debug.Log("既存ぬりえデータあり　nurieNum : " + nurieNum);
		}

		DornelorNCMBManager.Instance.SetCommonDataFunc(dataClass);

		// The picture fields are set too, so a newly created record is found again by nurieNum.
		dataClass["nurieNum"] = nurieNum;
		dataClass["galleryTypeNum"] = StatusManager.Instance.ConvertGalleryTypeToNumFunc(StatusManager.SelectGalleryTypeName);
		dataClass["isTweetComplete"] = true;

		dataClass.ACL = DornelorNCMBManager.Instance.GetACLFunc();

		yield return StartCoroutine(DornelorNCMBManager.Instance.SaveAsyncDataFunc(dataClass, 0));

		if(nowLoadingGo){
			Destroy(nowLoadingGo);
		}
	}

	/// <summary>
	/// サーバーにデータをセーブ【ぬりえ】レベル解放
	/// </summary>
	/// <param name="nurieNum">Nurie number.</param>
	public IEnumerator SaveIsUnlockNurieToServerFunc (int nurieNum, bool canPlay = true) {
		// canPlay defaults to true, so a plain call unlocks the picture and passing false locks
		// it.
		if(NCMBUser.CurrentUser == null){
			Debug.LogWarning("ログインして下さい");
			yield break;
		}

		GameObject nowLoadingGo = ShowNowLoadingFunc();

		string dataClassName = DornelorNCMBManager.NCMBNurieDataClassName;

		NCMBObject dataClass = null;

		yield return StartCoroutine(DornelorNCMBManager.Instance.IsExitNurieDataInServerFunc(dataClassName, nurieNum, 0, (NCMBObject data) => {
			dataClass = data;
		}));

		if(dataClass == null){
			Debug.Log("SaveIsUnlockNurieToServerFunc 既存ぬりえデータなし　nurieNum : " + nurieNum);
			dataClass = new NCMBObject(dataClassName);
		}else{
			Debug.Log("SaveIsUnlockNurieToServerFunc 既存ぬりえデータあり　nurieNum : " + nurieNum);
		}

		DornelorNCMBManager.Instance.SetCommonDataFunc(dataClass);

		dataClass["nurieNum"] = nurieNum;
		dataClass["canPlay"] = canPlay;
		dataClass["galleryTypeNum"] = StatusManager.Instance.ConvertGalleryTypeToNumFunc(StatusManager.SelectGalleryTypeName);

		dataClass.ACL = DornelorNCMBManager.Instance.GetACLFunc();

		yield return StartCoroutine(DornelorNCMBManager.Instance.SaveAsyncDataFunc(dataClass, 0));

		if(nowLoadingGo){
			Destroy(nowLoadingGo);
		}
	}

	/// <summary>
	/// サーバーにデータをセーブ【ぬりえ】制作完了を取り消す
	/// </summary>
	/// <param name="nurieNum">Nurie number.</param>
	public IEnumerator SaveResetNurieDataToServerFunc (int nurieNum) {
		if(NCMBUser.CurrentUser == null){
			Debug.LogWarning("ログインして下さい");
			yield break;
		}

		GameObject nowLoadingGo = ShowNowLoadingFunc();

		string dataClassName = DornelorNCMBManager.NCMBNurieDataClassName;

		NCMBObject dataClass = null;

		yield return StartCoroutine(DornelorNCMBManager.Instance.IsExitNurieDataInServerFunc(dataClassName, nurieNum, 0, (NCMBObject data) => {
			dataClass = data;
		}));

		// There is nothing to reset without a record; the loading object is removed here because
		// the yield break skips the cleanup at the end.
		if(dataClass == null){
			Debug.Log("既存ぬりえデータなし　nurieNum : " + nurieNum);

			if(nowLoadingGo){
				Destroy(nowLoadingGo);
			}
			yield break;
		}

		DornelorNCMBManager.Instance.SetCommonDataFunc(dataClass);

		// Sets every progress field back: no parts, not cleared, colors not editable, best time 0,
		// no tweet and not playable. nurieNum and galleryTypeNum are not touched.
		dataClass["clearBlockPartsArr"] = null;
		dataClass["isClear"] = false;
		dataClass["canEditColor"] = false;
		dataClass["clearBestTime"] = 0;
		dataClass["isTweetComplete"] = false;
		dataClass["canPlay"] = false;

		dataClass.ACL = DornelorNCMBManager.Instance.GetACLFunc();

		yield return StartCoroutine(DornelorNCMBManager.Instance.SaveAsyncDataFunc(dataClass, 0));

		if(nowLoadingGo){
			Destroy(nowLoadingGo);
		}
	}

	/// <summary>
	/// サーバーにデータをセーブ【ぬりえ】ガチャ解放ブロック番号配列数値を作り直し
	/// </summary>
	/// <param name="nurieNum">Nurie number.</param>
	public IEnumerator SaveResetGachaUnlockNumArrByNurieDataToServerFunc(int nurieNum){
		if(NCMBUser.CurrentUser == null){
			Debug.LogWarning("ログインして下さい");
			yield break;
		}

		GameObject nowLoadingGo = ShowNowLoadingFunc();

		string dataClassName = DornelorNCMBManager.NCMBGachaNurieDataClassName;

		NCMBObject dataClass = null;

		// Looks up by user and picture number, so only this picture's record is reset.
		yield return StartCoroutine(DornelorNCMBManager.Instance.IsExitNurieDataInServerFunc(dataClassName, nurieNum, 0, (NCMBObject data) => {
			dataClass = data;
		}));

		if(dataClass == null){
			Debug.Log("既存ぬりえデータなし　nurieNum : " + nurieNum);

			if(nowLoadingGo){
				Destroy(nowLoadingGo);
			}
			yield break;
		}

		DornelorNCMBManager.Instance.SetCommonDataFunc(dataClass);

		// Only the unlock list and canPlay are cleared; the record itself stays.
		dataClass["unlockNumArr"] = null;
		dataClass["canPlay"] = false;

		dataClass.ACL = DornelorNCMBManager.Instance.GetACLFunc();

		yield return StartCoroutine(DornelorNCMBManager.Instance.SaveAsyncDataFunc(dataClass, 0));

		if(nowLoadingGo){
			Destroy(nowLoadingGo);
		}
	}

	private GameObject ShowNowLoadingFunc(){
		// Delegates to StatusManager; the returned object is what each coroutine destroys at its
		// end.
		return StatusManager.Instance.ShowNowLoadingFunc();
	}

	/// <summary>
	/// Raises the disable event.
	/// </summary>
	void OnDisable () {
		// Stops every save coroutine running on this component when it is disabled, so none
		// continues afterwards.
		StopAllCoroutines();
	}
}
