/*
 * Keeps the game's save data on local storage through the ES3 library and serves as a singleton
 * that survives scene loads. Each value is written under a fixed key to a file whose name joins
 * the static path segments below with a per-item suffix, such as a nurie number, gallery number or
 * name string. Setters and getters must build exactly the same name to reach the same file. Most
 * getters return a type-specific default when the file is absent; when a load throws, they log it,
 * delete the file and rethrow, so the next call returns that default. The installation and login
 * id getters instead swallow the failure. Ink counts go through AppC.ItemStore rather than files,
 * and the two question-page setters also start a server-sync coroutine on DornelorNCMBManager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A MonoBehaviour so it can sit on a GameObject kept across scenes; other code reaches it through
/// the static Instance once Awake has run.
/// </summary>
public class DataManager : MonoBehaviour {

	/// <summary>
	/// Assigned only in Awake by the instance that survives the duplicate check, so it stays null
	/// until that Awake runs; code whose Awake runs earlier in the same scene may still see null.
	/// </summary>
	public static DataManager Instance;

	private void Awake () {
		// The result includes this component itself, so a length above one means another
		// DataManager already exists, such as one carried over from an earlier scene by
		// DontDestroyOnLoad.
		var instancesArr = FindObjectsOfType(typeof(DataManager));
		if(instancesArr.Length > 1){
			// The whole GameObject of the newcomer is removed at once, together with any other
			// components on it, and the early return leaves Instance pointing at the existing
			// copy.
			DestroyImmediate(gameObject);
			return;
		}
		Instance = this;
		// Keeps this first instance alive through scene loads, which is why copies placed in later
		// scenes find it and remove themselves.
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// The segments end in a slash and are concatenated into ES3 file names; for example,
	/// PathGameDataRoot + PathGame + "nurie3" + "/isStageClear1St" + 3 gives
	/// "gameDataRoot/game/nurie3/isStageClear1St3".
	/// </summary>
	public static readonly string PathGameDataRoot = "gameDataRoot/";
	public static readonly string PathCommon = "common/";
	/// <summary>
	/// Names built from PathGameDataRoot + PathCache (ad timestamps, the daily ad count, the local
	/// gallery and nurie JSON, and asset bundles) point into the directory that DeleteCacheDirFunc
	/// removes.
	/// </summary>
	public static readonly string PathCache = "cache/";
	public static readonly string PathSelectStage = "selectStage/";
	public static readonly string PathGame = "game/";
	public static readonly string PathDialog = "dialog/";
	public static readonly string PathGacha = "gacha/";
	public static readonly string PathPurchase = "purchase/";


	/**
	 * 画像をデータとして保存 
	 */
	public void SaveSpriteFunc(string key, Sprite sp, string filePath){
		// Saving again with the same key and file replaces the earlier sprite, while other keys
		// already in that file are kept.
		ES3.Save<Sprite>(key, sp, filePath);
	}

	public Sprite GetSpriteFunc(string key, string filePath){
		Sprite sp = null;
		// Returns null when the file does not exist; a file that exists but lacks this key makes
		// the load throw into the catch below.
		if(ES3.FileExists(filePath)){
			try{
				sp = ES3.Load<Sprite>(key, filePath);
			}catch(Exception e){
				Console.WriteLine(e);
				// The whole file is deleted before the rethrow, so the caller sees this failure
				// once and the next call finds no file and gets null; any other keys the caller
				// stored in the same file are discarded too.
				ES3.DeleteFile(filePath);
				throw;
			}
		}
		return sp;
	}

	/**
	 * セレクトステージの最後に遊んでいた塗り絵を保存するデータの名前、キーを定義 
	 */
	readonly string _lastPlayGalleryNum0StFileName	= PathGameDataRoot + PathSelectStage + "/lastPlayGalleryNum0St";
	/// <summary>
	/// The gallery type number is appended to the file name above, so each type gets its own file
	/// while all of them share this one key.
	/// </summary>
	readonly string _lastPlayGalleryNum0StKey	= "lastPlayGalleryNum0St";

	/**
	 * セレクトステージの最後に遊んでいた塗り絵を保存 
	 */
	public void SetLastPlayGalleryNumArr(int galleyTypeNum, int lastPlayGalleryNum){
		Debug.Log("SetLastPlayGalleryNumArr");

		// For example, galleyTypeNum 2 gives "gameDataRoot/selectStage//lastPlayGalleryNum0St2";
		// GetLastPlayGalleryNumArr must build the identical string to read it back.
		string fileName = _lastPlayGalleryNum0StFileName + galleyTypeNum;
		ES3.Save<int>(_lastPlayGalleryNum0StKey, lastPlayGalleryNum, fileName);
	}

	/**
	 * セレクトステージの最後に遊んでいた塗り絵を取得 
	 */
	public int GetLastPlayGalleryNumArr(int galleyTypeNum){
		
		string fileName = _lastPlayGalleryNum0StFileName + galleyTypeNum;

		int lastPlayGalleryNum;
		// 読み込み
		if(ES3.FileExists(fileName)){
			try {
				lastPlayGalleryNum = ES3.Load<int>(_lastPlayGalleryNum0StKey, fileName);
			} catch(Exception e){
				Console.WriteLine (e);
				ES3.DeleteFile (fileName);
				throw;
			}
		}else{
			// A gallery type that was never saved reads as 0, the same as one saved as 0, so
			// callers cannot tell the two apart.
			lastPlayGalleryNum = 0;
		}
		return lastPlayGalleryNum;
	}



	/**
	 * セレクトステージの最後に遊んでいた塗り絵を保存する
	 * セレクトステージ窓の情報はここを見て最後に遊んでいた画面にセットする 
	 */
	readonly string _lastPlayNurieNumFileName = PathGameDataRoot + PathSelectStage + "/lastPlayNurieNum";
	/// <summary>
	/// Shared by every gallery-name and gallery-number combination; only the file name differs
	/// between them.
	/// </summary>
	readonly string _lastPlayNurieNumKey	= "lastPlayNurieNum";

	public void SetLastPlayNurieNumFunc(int lastPlayNurieNum, int galleryNum, StatusManager.GalleryNameEnum galleryNameEnum){
		Debug.Log("SetLastPlayNurieNumArr");

		// The enum is turned into its member name, not its number; galleryNum 4 with a member
		// named N gives "gameDataRoot/selectStage//lastPlayNurieNumN/galleryNum4", so renaming an
		// enum member leaves its earlier files unreachable.
		string fileName = _lastPlayNurieNumFileName + galleryNameEnum + "/galleryNum" + galleryNum;
		ES3.Save<int>(_lastPlayNurieNumKey, lastPlayNurieNum, fileName);
	}


	/**
	 * セレクトステージの最後に遊んでいた塗り絵を getする
	 * セレクトステージ窓の情報はここを見て最後に遊んでいた画面にセットする 
	 */
	public int GetLastPlayNurieNumFunc(int galleryNum, StatusManager.GalleryNameEnum galleryNameEnum){
		// Must match the string built in SetLastPlayNurieNumFunc character for character, or the
		// saved value is never found and 0 is returned.
		string fileName = _lastPlayNurieNumFileName + galleryNameEnum + "/galleryNum" + galleryNum;

		int lastPlayNurieNum;
		// 読み込み
		if(ES3.FileExists(fileName)){
			try{
				lastPlayNurieNum = ES3.Load<int>(_lastPlayNurieNumKey, fileName);
			}catch(Exception e){
				Console.WriteLine(e);
				ES3.DeleteFile(fileName);
				throw;
			}
		}else{
			// Falls back to 0 when no value was ever saved for this gallery.
			lastPlayNurieNum = 0;
		}
		return lastPlayNurieNum;
	}


	/**
	 * 塗り絵の番号からセーブデータの保存場所を取得する 
	 */
	string GetNurieDirectoryFunc(int nurieNum){
		// For example, 7 gives "nurie7"; each per-nurie file below lives in
		// "gameDataRoot/game/nurie7/" and repeats the number at the end, as in
		// ".../nurie7/allBlockPartsColor7".
		return "nurie" + nurieNum;
	}


	/**
	 * 塗り絵の各パーツの色番号を全て取得する 
	 */
	readonly string _clearBlockPartsColorNumKey	= "clearBlockPartsColorNum";

	/// <summary>
	/// The array is stored whole under one key in the nurie's "clearBlockPartsColorNum" file,
	/// separate from the "allBlockPartsColor" file used by SetBlockPartsColorNumArr, so the two
	/// arrays for one nurie never overwrite each other.
	/// </summary>
	public void SetStageClearBlockPartsColorFunc(int nurieNum, int[] colorNumArr){
		Debug.Log("SetStageClearBlockPartsColorFunc");

		string fileName = PathGameDataRoot + PathGame + GetNurieDirectoryFunc(nurieNum) + "/clearBlockPartsColorNum" + nurieNum;
		ES3.Save<int[]>(_clearBlockPartsColorNumKey, colorNumArr, fileName);
	}


	/**
	 * 塗り絵の各パーツの色番号を全て取得する 
	 */
	public int[] GetStageClearBlockPartsColorFunc(int nurieNum){
		
		string fileName = PathGameDataRoot + PathGame + GetNurieDirectoryFunc(nurieNum) + "/clearBlockPartsColorNum" + nurieNum;

		int[] clearBlockPartsColorNum;
		// 読み込み
		if(ES3.FileExists(fileName)){
			try{
				clearBlockPartsColorNum = ES3.Load<int[]>(_clearBlockPartsColorNumKey, fileName);
			}catch(Exception e){
				Console.WriteLine(e);
				ES3.DeleteFile(fileName);
				throw;
			}
		}else{
			// A missing file yields null rather than an empty array, so callers must test for null
			// before reading Length.
			clearBlockPartsColorNum = null;
		}
		return clearBlockPartsColorNum;
	}


	/**
	 * 塗り絵の各パーツの色番号を全て取得する 
	 */
	readonly string _allBlockPartsColorStrKey	= "allBlockPartsColor";

	/// <summary>
	/// Writes the "allBlockPartsColor" file inside the nurie's directory; GetBlockPartsColorNumArr
	/// rebuilds the same name to load it.
	/// </summary>
	public void SetBlockPartsColorNumArr(int nurieNum, int[] colorNumArr){
		Debug.Log("SetBlockPartsColorNumArr");

		string fileName = PathGameDataRoot + PathGame + GetNurieDirectoryFunc(nurieNum) + "/allBlockPartsColor" + nurieNum;
		ES3.Save<int[]>(_allBlockPartsColorStrKey, colorNumArr, fileName);
	}


	/**
	 * 塗り絵の各パーツの色番号を全て取得する 
	 */
	public int[] GetBlockPartsColorNumArr(int nurieNum){
		
		string fileName = PathGameDataRoot + PathGame + GetNurieDirectoryFunc(nurieNum) + "/allBlockPartsColor" + nurieNum;

		int[] blockPartsColorNum;
		if(ES3.FileExists(fileName)){
			try{
				blockPartsColorNum = ES3.Load<int[]>(_allBlockPartsColorStrKey, fileName);
			}catch(Exception e){
				Console.WriteLine(e);
				ES3.DeleteFile(fileName);
				throw;
			}
		}else{
			// Returns null when this nurie has no saved colors.
			blockPartsColorNum = null;
		}
		return blockPartsColorNum;
	}



	/**
	 * ぬり絵にてパレットをボタンを使って着色したカラーを保存する
	 */
	readonly string _setColorByEditModeColorKey	= "colorByEditModeColorc";
	/// <summary>
	/// Stores the whole Color array for one nurie in its own file; a later call for the same nurie
	/// replaces it.
	/// </summary>
	public void SetColorByEditModeColorFunc(int nurieNum, Color[] colorArr){
		
		string fileName = PathGameDataRoot + PathGame + GetNurieDirectoryFunc(nurieNum) + "/colorByEditModeColor" + nurieNum;
		ES3.Save<Color[]>(_setColorByEditModeColorKey, colorArr, fileName);
	}


	/**
	 * 着色モードで着色したパーツの色を取得する 
	 */
	public Color[] GetColorByEditModeColorFunc(int nurieNum){
		
		string fileName = PathGameDataRoot + PathGame + GetNurieDirectoryFunc(nurieNum) + "/colorByEditModeColor" + nurieNum;

		Color[] savedColorByEditMode;
		// 読み込み
		if(ES3.FileExists(fileName)){
			try {
				savedColorByEditMode = ES3.Load<Color[]>(_setColorByEditModeColorKey, fileName);
			} catch(Exception e){
				Console.WriteLine (e);
				ES3.DeleteFile (fileName);
				throw;
			}
		}else{
			// Returns null when nothing was saved for this nurie, distinct from a saved empty
			// array.
			savedColorByEditMode = null;
		}
		return savedColorByEditMode;
	}




	/**
	 * ぬり絵の背景色の番号を保存する
	 */
	readonly string _setColorByEditModeBgColorKey	= "colorByEditModeColorBgNum";
	/// <summary>
	/// Stores a colour index rather than a Color value, in a file separate from the Color array of
	/// SetColorByEditModeColorFunc.
	/// </summary>
	public void SetNurieBgColorNumFunc(int nurieNum, int colorNum){
		
		string fileName = PathGameDataRoot + PathGame + GetNurieDirectoryFunc(nurieNum) + "/colorByEditModeColorBgNum" + nurieNum;
		ES3.Save<int>(_setColorByEditModeBgColorKey, colorNum, fileName);
	}

	public int GetNurieBgColorNumFunc(int nurieNum){
		
		string fileName = PathGameDataRoot + PathGame + GetNurieDirectoryFunc(nurieNum) + "/colorByEditModeColorBgNum" + nurieNum;

		int savedNurieBgColorNum;
		// 読み込み
		if(ES3.FileExists(fileName)){
			try{
				savedNurieBgColorNum = ES3.Load<int>(_setColorByEditModeBgColorKey, fileName);
			}catch(Exception e){
				Console.WriteLine(e);
				ES3.DeleteFile(fileName);
				throw;
			}
		}else{
			// A nurie with no saved background reads as index 0.
			savedNurieBgColorNum = 0;
		}
		return savedNurieBgColorNum;
	}



	/**
	 * 塗り絵を完成させたかどうか
	 */
	readonly string _isStageClear1StKey	= "isStageClear1St";
	/// <summary>
	/// One boolean file per nurie; the key is shared across nurie files.
	/// </summary>
	public void SetIsStageClearFunc(int nurieNum, Boolean isClear){
		Debug.Log("SetIsStageClearFunc");

		string fileName = PathGameDataRoot + PathGame + GetNurieDirectoryFunc(nurieNum) + "/isStageClear1St" + nurieNum;
		ES3.Save<Boolean>(_isStageClear1StKey, isClear, fileName);
	}


	/**
	 * 塗り絵を完成させたかどうか  
	 * 値の取得
	 */
	public Boolean GetIsStageClearFunc(int nurieNum){

		string fileName = PathGameDataRoot + PathGame + GetNurieDirectoryFunc(nurieNum) + "/isStageClear1St" + nurieNum;

		Boolean isStageClear1St;
		// 読み込み
		if(ES3.FileExists(fileName)){
			try{
				isStageClear1St = ES3.Load<Boolean>(_isStageClear1StKey, fileName);
			}catch(Exception e){
				Console.WriteLine (e);
				ES3.DeleteFile (fileName);
				throw;
			}
		}else{
			// With no file, the nurie counts as not completed.
			isStageClear1St = false;
		}
		return isStageClear1St;
	}



	/**
	 * 塗り絵のプレイ時間を保存
	 */
	readonly string _isStagePlayTimeKey	= "isStagePlayTime";
	/// <summary>
	/// Play time, clear time and best time each use their own file, so any one of them can be
	/// updated without touching the others.
	/// </summary>
	public void SetStagePlayTimeFunc(int nurieNum, float playTime){
		Debug.Log("SetStagePlayTimeFunc");

		string fileName = PathGameDataRoot + PathGame + GetNurieDirectoryFunc(nurieNum) + "/isStagePlayTime" + nurieNum;
		ES3.Save<float>(_isStagePlayTimeKey, playTime, fileName);
	}


	/**
	 * 塗り絵のプレイ時間を保存
	 * 値の取得
	 */
	public float GetStagePlayTimeFunc(int nurieNum){

		string fileName = PathGameDataRoot + PathGame + GetNurieDirectoryFunc(nurieNum) + "/isStagePlayTime" + nurieNum;

		float stagePlayTime;
		// 読み込み
		if(ES3.FileExists(fileName)){
			try {
				stagePlayTime = ES3.Load<float>(_isStagePlayTimeKey, fileName);
			} catch(Exception e){
				Console.WriteLine (e);
				ES3.DeleteFile (fileName);
				throw;
			}
		}else{
			// 0 when no play time was recorded for this nurie.
			stagePlayTime = 0;
		}
		return stagePlayTime;
	}


	/**
	 * ステージのクリアにかかった時間を保存
	 */
	readonly string _isStageClearTimeKey	= "isStageClearTime";
	public void SetStageClearTimeFunc(int nurieNum, float playTime){
		Debug.Log("SetStageClearTimeFunc");

		string fileName = PathGameDataRoot + PathGame + GetNurieDirectoryFunc(nurieNum) + "/isStageClearTime" + nurieNum;
		ES3.Save<float>(_isStageClearTimeKey, playTime, fileName);
	}


	/**
	 * ステージのクリアにかかった時間を保存
	 * 値の取得
	 */
	public float GetStageClearTimeFunc(int nurieNum){

		string fileName = PathGameDataRoot + PathGame + GetNurieDirectoryFunc(nurieNum) + "/isStageClearTime" + nurieNum;

		float stageClearTime;
		// 読み込み
		if(ES3.FileExists(fileName)){
			try{
				stageClearTime = ES3.Load<float>(_isStageClearTimeKey, fileName);
			}catch(Exception e){
				Console.WriteLine (e);
				ES3.DeleteFile (fileName);
				throw;
			}
		}else{
			stageClearTime = 0;
		}
		return stageClearTime;
	}



	/**
	 * ステージをクリアにかかった時間の最短を保存
	 */
	readonly string _stageClearBestTimeKey	= "stageClearBestTime";
	/// <summary>
	/// The time is written as given, with no comparison against the stored best; a caller wanting a
	/// true best compares with GetStageClearBestTimeFunc first.
	/// </summary>
	public void SetStageClearBestTimeFunc(int nurieNum, float playTime){
		Debug.Log("SetStageClearBestTimeFunc");

		string fileName = PathGameDataRoot + PathGame + GetNurieDirectoryFunc(nurieNum) + "/stageClearBestTime" + nurieNum;
		ES3.Save<float>(_stageClearBestTimeKey, playTime, fileName);
	}


	/**
	 * ステージをクリアにかかった時間の最短を保存
	 * 値の取得
	 */
	public float GetStageClearBestTimeFunc(int nurieNum){

		string fileName = PathGameDataRoot + PathGame + GetNurieDirectoryFunc(nurieNum) + "/stageClearBestTime" + nurieNum;

		float stageClearBestTime;
		// 読み込み
		if(ES3.FileExists(fileName)){
			try{
				stageClearBestTime = ES3.Load<float>(_stageClearBestTimeKey, fileName);
			}catch(Exception e){
				Console.WriteLine (e);
				ES3.DeleteFile (fileName);
				throw;
			}
		}else{
			// 0f stands for no record here, so a comparison looking for a shorter time has to
			// treat 0 as empty, or every real time will look worse than it.
			stageClearBestTime = 0f;
		}
		return stageClearBestTime;
	}




	/**
	 * ぬり絵をクリア後、クリア演出が発生したかを保存
	 */
	readonly string _isSetIsPlayClearEffectFileName	= PathGameDataRoot + "/isSetIsPlayClearEffect";
	/// <summary>
	/// The per-nurie path built in the two methods below is what is actually read and written; this
	/// key is shared by all those files.
	/// </summary>
	readonly string _isSetIsPlayClearEffectKey	= "isSetIsPlayClearEffect";
	public void SetIsPlayClearEffectFunc(int nurieNum, Boolean isEffect){
		Debug.Log("SetIsPlayClearEffectFunc");

		// For example, nurie 5 gives "gameDataRoot/game/nurie5/isSetIsPlayClearEffect5".
		string fileName = PathGameDataRoot + PathGame + GetNurieDirectoryFunc(nurieNum)  + "/isSetIsPlayClearEffect" + nurieNum;
		ES3.Save<Boolean>(_isSetIsPlayClearEffectKey, isEffect, fileName);
	}



	/**
	 * ぬり絵をクリア後、クリア演出が発生したかを保存
	 * 値の取得
	 */
	public Boolean GetIsPlayClearEffectFunc(int nurieNum){

		string fileName = PathGameDataRoot + PathGame + GetNurieDirectoryFunc(nurieNum) + "/isSetIsPlayClearEffect" + nurieNum;

		Boolean isPlayClearEffect;
		// 読み込み
		if(ES3.FileExists(fileName)){
			try{
				isPlayClearEffect = ES3.Load<Boolean>(_isSetIsPlayClearEffectKey, fileName);
			}catch(Exception e){
				Console.WriteLine (e);
				ES3.DeleteFile (fileName);
				throw;
			}
		}else{
			// With no file, the clear effect counts as not yet played.
			isPlayClearEffect = false;
		}
		return isPlayClearEffect;
	}



	/**
	 * ぬり絵の進行ステータスを保存
	 */
	readonly string _isNuriePlayingStatusKey	= "isNuriePlayingStatus";
	/// <summary>
	/// The raw integer is stored; GetNuriePlayingStatusFunc reads 1 as Playing and 2 as Clear, so
	/// passing (int)NuriePlayingStatus values round-trips.
	/// </summary>
	public void SetNuriePlayingStatusFunc(int nurieNum, int statusNum){
		Debug.Log("SetIsPlayClearEffectFunc");

		string fileName = PathGameDataRoot + PathGame + GetNurieDirectoryFunc(nurieNum) + "/isNuriePlayingStatus" + nurieNum;
		ES3.Save<int>(_isNuriePlayingStatusKey, statusNum, fileName);
	}



	/**
	 * ぬり絵の進行ステータス 
	 */
	public enum NuriePlayingStatus{
		/// <summary>
		/// Implicit values are None = 0, Playing = 1 and Clear = 2; the getter compares with the
		/// literals 1 and 2, so reordering or inserting members would make casts written by callers
		/// disagree with what is read back.
		/// </summary>
		None,
		Playing,
		Clear
	}

	/**
	 * ぬり絵の進行ステータスを保存
	 * 値の取得
	 */
	public NuriePlayingStatus GetNuriePlayingStatusFunc(int nurieNum){
		NuriePlayingStatus nuriePlayingStatus = NuriePlayingStatus.None;
		// Left at 0 when the file is absent, so that case falls through to None.
		int savedNuriePlayingStatusInt = 0;

		string fileName = PathGameDataRoot + PathGame + GetNurieDirectoryFunc(nurieNum) + "/isNuriePlayingStatus" + nurieNum;
		if(ES3.FileExists(fileName)){
			try{
				savedNuriePlayingStatusInt = ES3.Load<int>(_isNuriePlayingStatusKey, fileName);
			}catch(Exception e){
				Console.WriteLine (e);
				ES3.DeleteFile (fileName);
				throw;
			}
		}
		// Any other stored value, such as 3 or -1, also maps to None.
		if(savedNuriePlayingStatusInt == 1){
			nuriePlayingStatus = NuriePlayingStatus.Playing;
		}else if(savedNuriePlayingStatusInt == 2){
			nuriePlayingStatus = NuriePlayingStatus.Clear;
		}else {
			nuriePlayingStatus = NuriePlayingStatus.None;
		}

		return nuriePlayingStatus;
	}



	/**
	 * 塗り方についてを開いた回数を保存
	 */
	readonly string _dspColorEditModeCntFileName = PathGameDataRoot + PathDialog + "/dspColorEditModeCnt";
	/// <summary>
	/// A single file with no per-nurie suffix, so the count is app-wide.
	/// </summary>
	readonly string _dspColorEditModeCntKey	= "dspColorEditModeCnt";
	public void SetDspColorEditModeAnnounceCntFunc(int cnt){
		Debug.Log("SetDspColorEditModeAnnounceCntFunc");

		// Gives "gameDataRoot/dialog//dspColorEditModeCnt", the same name as the field above.
		string fileName = PathGameDataRoot + PathDialog  + "/dspColorEditModeCnt";
		ES3.Save<int>(_dspColorEditModeCntKey, cnt, fileName);
	}


	/**
	 * 塗り方についてを開いた回数を保存
	 * 値の取得
	 */
	public int GetDspColorEditModeAnnounceCntFunc(){

		string fileName = PathGameDataRoot + PathDialog + "/dspColorEditModeCnt" ;

		int dspColorEditModeCnt;
		// 読み込み
		if(ES3.FileExists(fileName)){
			try{
				dspColorEditModeCnt = ES3.Load<int>(_dspColorEditModeCntKey, fileName);
			}catch(Exception e){
				Console.WriteLine (e);
				ES3.DeleteFile (fileName);
				throw;
			}
		}else{
			// 0 until a count has been saved.
			dspColorEditModeCnt = 0;
		}
		return dspColorEditModeCnt;
	}


	/**
	 * BGMを再生するかを決める定数
	 */
	readonly string _isPlayBgmFileName	= PathGameDataRoot + PathCommon + "/isPlayBGM";
	/// <summary>
	/// App-wide setting kept in one file under the common path.
	/// </summary>
	readonly string _isPlayBgmKey	= "isPlayBGM";

	//セッター
	public void SetIsPlayBgmFunc(Boolean isPlayBgm){
		Debug.Log("SetIsPlayBGMFunc");

		string fileName = PathGameDataRoot + PathCommon  + "/isPlayBGM";
		ES3.Save<Boolean>(_isPlayBgmKey, isPlayBgm, fileName);
	}

	//ゲッター
	public Boolean GetIsPlayBgmFunc(){

		string fileName = PathGameDataRoot + PathCommon + "/isPlayBGM" ;

		Boolean isPlayBGM;
		// 読み込み
		if(ES3.FileExists(fileName)){
			try{
				isPlayBGM = ES3.Load<Boolean>(_isPlayBgmKey, fileName);
			}catch(Exception e){
				Console.WriteLine (e);
				ES3.DeleteFile (fileName);
				throw;
			}
		}else{
			// Background music is on when no preference has been saved.
			isPlayBGM = true;
		}
		return isPlayBGM;
	}


	/**
	 * SEを再生するかを決める定数
	 */
	readonly string _isPlaySeFileName	= PathGameDataRoot + PathCommon + "/isPlaySe";
	readonly string _isPlaySeKey	= "isPlaySe";

	//セッター
	public void SetIsPlaySeFunc(Boolean isPlaySe){
		Debug.Log("SetIsPlayBGMFunc");

		string fileName = PathGameDataRoot + PathCommon  + "/isPlaySe";
		ES3.Save<Boolean>(_isPlaySeKey, isPlaySe, fileName);
	}

	//ゲッター
	public Boolean GetIsPlaySeFunc(){

		string fileName = PathGameDataRoot + PathCommon + "/isPlaySe" ;

		Boolean isPlaySE;
		// 読み込み
		if(ES3.FileExists(fileName)){
			try{
				isPlaySE = ES3.Load<Boolean>(_isPlaySeKey, fileName);
			}catch(Exception e){
				Console.WriteLine (e);
				ES3.DeleteFile (fileName);
				throw;
			}
		}else{
			// Sound effects are on when no preference has been saved.
			isPlaySE = true;
		}
		return isPlaySE;
	}



	/**
	 * 塗り絵回復チケットで回復可能かを保存する
	 */
	readonly string _isCanRecoveryNurieClearImageGenKey	= "canRecoveryNurieClearImageGen";
	/// <summary>
	/// One boolean file per nurie inside its directory.
	/// </summary>
	public void SetCanRecoveryNurieClearImageGenFunc(int nurieNum, Boolean canRecovery){
		Debug.Log("SetCanRecoveryNurieClearImageGenFunc");

		string fileName = PathGameDataRoot + PathGame + GetNurieDirectoryFunc(nurieNum) + "/canRecoveryNurieClearImageGen" + nurieNum;
		ES3.Save<Boolean>(_isCanRecoveryNurieClearImageGenKey, canRecovery, fileName);
	}

	/**
	 * 回復可能かを保存する
	 * 値の取得
	 */
	public Boolean GetCanRecoveryNurieClearImageGenFunc(int nurieNum){

		string fileName = PathGameDataRoot + PathGame + GetNurieDirectoryFunc(nurieNum) +"/canRecoveryNurieClearImageGen" + nurieNum;

		Boolean canRecovery;
		// 読み込み
		if(ES3.FileExists(fileName)){
			try{
				canRecovery = ES3.Load<Boolean>(_isCanRecoveryNurieClearImageGenKey, fileName);
			}catch(Exception e){
				Console.WriteLine (e);
				ES3.DeleteFile (fileName);
				throw;
			}
		}else{
			// With no file, recovery counts as not available.
			canRecovery = false;
		}
		return canRecovery;
	}



	/**
	 * ぬり絵をロックしているかどうか
	 */
	readonly string _isUnlockColorEditByNurieNumKey	= "unlockColorEditByNurieNum";
	/// <summary>
	/// The flag is kept per nurie; the getter builds the same name to read it.
	/// </summary>
	public void SetUnLockColorEditByNurieNumFunc(int nurieNum, Boolean isUnlock){
		Debug.Log("SetUnLockColorEditByNurieNum");

		string fileName = PathGameDataRoot + PathGame + GetNurieDirectoryFunc(nurieNum) + "/unlockColorEditByNurieNum" + nurieNum;
		Debug.Log("SetUnLockColorEditByNurieNum fileName : " + fileName);
		ES3.Save<Boolean>(_isUnlockColorEditByNurieNumKey, isUnlock, fileName);
	}

	/**
	 * ぬり絵をロックしているかどうかを保存する
	 * 値の取得
	 */
	public Boolean GetUnLockColorEditByNurieNumFunc(int nurieNum){

		string fileName = PathGameDataRoot + PathGame + GetNurieDirectoryFunc(nurieNum) + "/unlockColorEditByNurieNum" + nurieNum;

		Boolean isUnlock;
		// 読み込み
		if(ES3.FileExists(fileName)){
			try{
				isUnlock = ES3.Load<Boolean>(_isUnlockColorEditByNurieNumKey, fileName);
			}catch(Exception e){
				Console.WriteLine (e);
				ES3.DeleteFile (fileName);
				throw;
			}
		}else{
			// A nurie with no file reads as locked (false).
			isUnlock = false;
		}
		return isUnlock;
	}



	/**
	 * 選択画面に遷移した回数を保存
	 */
	readonly string _transitionSelectStageSceneCntFileName	= PathGameDataRoot + PathCommon + "/transitionSelectStageSceneCnt";
	readonly string _transitionSelectStageSceneCntKey		= "transitionSelectStageSceneCnt";
	/// <summary>
	/// One app-wide file holding the count; the caller supplies the full new value, as nothing is
	/// incremented here.
	/// </summary>
	public void SetTransitionSelectStageSceneCntFunc(int transitionCnt){

		string fileName = PathGameDataRoot + PathCommon + "/transitionSelectStageSceneCnt";
		ES3.Save<int>(_transitionSelectStageSceneCntKey, transitionCnt, fileName);
	}


	/**
	 * 選択画面に遷移した回数を保存
	 * 値の取得
	 */
	public int GetTransitionSelectStageSceneCntFunc(){

		string fileName = PathGameDataRoot + PathCommon + "/transitionSelectStageSceneCnt";

		int transitionSelectStageSceneCnt;
		// 読み込み
		if(ES3.FileExists(fileName)){
			try{
				transitionSelectStageSceneCnt = ES3.Load<int>(_transitionSelectStageSceneCntKey, fileName);
			}catch(Exception e){
				Console.WriteLine (e);
				ES3.DeleteFile (fileName);
				throw;
			}
		}else{
			// 0 before the first save.
			transitionSelectStageSceneCnt = 0;
		}
		return transitionSelectStageSceneCnt;
	}


	/**
	 * 塗り方モードを表示するかどうかを保存する
	 */
	readonly string _isDspColorEditModeKey	= "isDspColorEditMode";
	/// <summary>
	/// Per-nurie flag in the nurie's directory.
	/// </summary>
	public void SetIsDspColorEditModeFunc(int nurieNum, Boolean isDsp){
		Debug.Log("SetUnLockColorEditByNurieNum");

		string fileName = PathGameDataRoot + PathGame +  GetNurieDirectoryFunc(nurieNum) + "/isDspColorEditMode" + nurieNum;
		ES3.Save<Boolean>(_isDspColorEditModeKey, isDsp, fileName);
	}

	/**
	 * 塗り方モードを表示するかどうかを保存する
	 * 値の取得
	 */
	public Boolean GetIsDspColorEditModeFunc(int nurieNum){

		string fileName = PathGameDataRoot + PathGame + GetNurieDirectoryFunc(nurieNum) + "/isDspColorEditMode" + nurieNum;

		Boolean isDspColorEditMode;
		// 読み込み
		if(ES3.FileExists(fileName)){
			try{
				isDspColorEditMode = ES3.Load<Boolean>(_isDspColorEditModeKey, fileName);
			}catch(Exception e){
				Console.WriteLine (e);
				ES3.DeleteFile (fileName);
				throw;
			}
		}else{
			// Defaults to true, so the mode is shown until false is explicitly saved for this
			// nurie.
			isDspColorEditMode = true;
		}
		return isDspColorEditMode;
	}



	/**
	 * プッシュ通知を許可するかどうか
	 */
	readonly string _usePushNotificationFileName	= PathGameDataRoot + PathCommon + "/usePushNotification";
	/// <summary>
	/// App-wide setting in the common path.
	/// </summary>
	readonly string _usePushNotificationKey			= "usePushNotification";

	//セッター
	public void SetUsePushNotificationFunc(Boolean usePushNotification){
		Debug.Log("SetUsePushNotificationFunc");

		string fileName = PathGameDataRoot + PathCommon  + "/usePushNotification";
		ES3.Save<Boolean>(_usePushNotificationKey, usePushNotification, fileName);
	}

	//ゲッター
	public Boolean GetUsePushNotificationFunc(){

		string fileName = PathGameDataRoot + PathCommon + "/usePushNotification" ;

		Boolean usePushNotification;
		// 読み込み
		if(ES3.FileExists(fileName)){
			try{
				usePushNotification = ES3.Load<Boolean>(_usePushNotificationKey, fileName);
			}catch(Exception e){
				Console.WriteLine (e);
				ES3.DeleteFile (fileName);
				throw;
			}
		}else{
			// Push notifications count as off until true is saved.
			usePushNotification = false;
		}
		return usePushNotification;
	}


	/**
	 * 持ってるインク数を保存
	 */
	readonly string _totalInkNumFileName	= PathGameDataRoot+ "_totalInkNumFileName";
	readonly string _totalInkNumKey 		= PathGameDataRoot  + "_totalInkNumKey";


	/// <summary>
	/// Ink is not stored in ES3 files; setting, reading, adding and consuming all go through
	/// AppC.ItemStore under StatusManager.ConsumableId.
	/// </summary>
	public void SetTotalInkNumFunc(int inkNum){

		// A negative argument is raised to 0 before it reaches the item store.
		if(inkNum < 0){
			inkNum = 0;
		}

		AppC.ItemStore.SetItemCount (StatusManager.ConsumableId, inkNum);
	}

	/**
	 * 持ってるインク数を保存
	 * 値の取得
	 */
	public int GetTotalInkNumFunc(){

		// The count is returned as the item store gives it, with no clamping here, unlike the
		// ticket getter.
		return AppC.ItemStore.GetItemCount (StatusManager.ConsumableId);
	}

	/**
	 * 持ってるインクを加算
	 */
	public void AddTotalInkNumFunc(int addInkNum){
		AppC.ItemStore.AddItemCount (StatusManager.ConsumableId, addInkNum);
	}

	/**
	 * 持ってるインクを減算
	 */
	public void ConsumeInkNumFunc(int consumeInkNum){
		// Consumption is an add of the negated amount; consuming 3 calls AddItemCount with -3, and
		// any lower bound is left to the item store.
		AppC.ItemStore.AddItemCount (StatusManager.ConsumableId, -consumeInkNum);
	}


	/**
	 * 持ってるチケット数を保存
	 */
	readonly string _totalTicketNumFileName	= PathGameDataRoot + "totalTicketNum";
	/// <summary>
	/// Both the file name and the key carry the root prefix; all four ticket methods use this one
	/// file.
	/// </summary>
	readonly string _totalTicketNumKey 		= PathGameDataRoot + "totalTicketNumKey";

	public void SetTotalTicketNumFunc(int totalTicketNum){
		// The value is stored unchanged, even if negative or above 99999; it is only clamped when
		// read back.
		ES3.Save<int>(_totalTicketNumKey, totalTicketNum, _totalTicketNumFileName);
	}

	/**
	 * 持ってるチケット数を保存
	 * 値の取得
	 */
	public int GetTotalTicketNumFunc(){
		int total = 0;
		// A missing file reads as 0 tickets; the count returned is held between 0 and 99999.
		if(ES3.FileExists(_totalTicketNumFileName)){
			try{
				total = ES3.Load<int>(_totalTicketNumKey, _totalTicketNumFileName);
			}catch(Exception e){
				Console.WriteLine (e);
				ES3.DeleteFile (_totalTicketNumFileName);
				throw;
			}
		}
		// For example, a stored 120000 returns 99999 and a stored -4 returns 0.
		int maxTicket = 99999;

		if(total > maxTicket){
			total = maxTicket;
		}

		if(total < 0){
			total = 0;
		}
		return total;
	}

	/**
	 * チケットを加算
	 */
	public void AddTotalTicketNumFunc(int addTicketNum){
		// Starts from the clamped reading, so a stored 120000 plus 1 saves 100000, not 120001.
		int totalTicket = GetTotalTicketNumFunc();

		if(totalTicket < 0){
			totalTicket = 0;
		}

		totalTicket += addTicketNum;
		// The sum is saved without clamping; 99998 + 5 stores 100003, which the getter then
		// reports as 99999.
		ES3.Save<int>(_totalTicketNumKey, totalTicket, _totalTicketNumFileName);
	}

	/**
	 * 持ってるチケットを減算
	 */
	public void ConsumeTicketNumFunc(int consumeTicketNum){
		int totalTicket = GetTotalTicketNumFunc();

		if(totalTicket < 0){
			totalTicket = 0;
		}

		// For example, 3 tickets minus 5 stores -2, and the next read reports 0; callers that must
		// not overspend compare with GetTotalTicketNumFunc first.
		totalTicket -= consumeTicketNum;
		ES3.Save<int>(_totalTicketNumKey, totalTicket, _totalTicketNumFileName);
	}



	/**
	 * 最後にプレイ開始した日時を保存  
	 */
	readonly string _lastPlayAppDateFileName	= PathGameDataRoot + PathCommon + "/lastPlayAppDate";
	/// <summary>
	/// One app-wide file holding a DateTime.
	/// </summary>
	readonly string _lastPlayAppDateKey			= "lastPlayAppDate";

	//セッター
	public void SetLastPlayAppDateFunc(DateTime dateTime){

		Debug.Log("SetLastPlayAppDateFunc : " + dateTime);

		string fileName = PathGameDataRoot + PathCommon  + "/lastPlayAppDate";
		ES3.Save<DateTime>(_lastPlayAppDateKey, dateTime, fileName);
	}

	//ゲッター
	public DateTime GetLastPlayAppDateFunc(){
		
		string fileName = PathGameDataRoot + PathCommon + "/lastPlayAppDate" ;

		DateTime lastPlayAppDate;
		// 読み込み
		if(ES3.FileExists(fileName)){
			try{
				lastPlayAppDate = ES3.Load<DateTime>(_lastPlayAppDateKey, fileName);
			}catch(Exception e){
				Console.WriteLine (e);
				ES3.DeleteFile (fileName);
				throw;
			}
		}else{
			// With no saved date it returns one day before now, so a first launch reads as if the
			// last play was the previous day.
			lastPlayAppDate = DateTime.Now.AddDays(-1);
		}
		return lastPlayAppDate;
	}



	/**
	 * 最後に再生した日時を保存  
	 */
	readonly string _lastShowRewordAdMovieDateTimeFileName	= PathGameDataRoot + PathCache + "/lastShowRewordAdMovieDateTime";
	/// <summary>
	/// A type string is appended to this name, so each ad type keeps its own timestamp file under
	/// the cache path.
	/// </summary>
	readonly string _lastShowRewordAdMovieDateTimeKey		= "lastShowRewordAdMovieDateTime";

	//セッター
	public void SetLastShowRewordAdMovieDateFunc(string typeStr, DateTime dateTime){

		Debug.Log("SetLastPlayAppDateFunc : " + dateTime);

		// For example, typeStr "A" gives "gameDataRoot/cache//lastShowRewordAdMovieDateTimeA".
		string fileName = _lastShowRewordAdMovieDateTimeFileName + typeStr;
		ES3.Save<DateTime>(_lastShowRewordAdMovieDateTimeKey, dateTime, fileName);
	}

	//ゲッター
	public DateTime GetLastShowRewordAdMovieDateFunc(string typeStr){

		// Taken before the file check and returned when no file exists, so an ad type never
		// recorded, or one whose file was removed with the cache directory, reads as shown just
		// now.
		DateTime returnDateTime = DateTime.Now;

		string fileName =  _lastShowRewordAdMovieDateTimeFileName + typeStr;

		DateTime lastShowRewordAdMovieDate;
		// 読み込み
		if(ES3.FileExists(fileName)){
			try{
				lastShowRewordAdMovieDate = ES3.Load<DateTime>(_lastShowRewordAdMovieDateTimeKey, fileName);
			}catch(Exception e){
				Console.WriteLine (e);
				ES3.DeleteFile (fileName);
				throw;
			}
		}else{
			return returnDateTime;
		}
		return lastShowRewordAdMovieDate;
	}


	/**
	 * [アンケートページに遷移するボタンをクリックした回数、
	 * おすすめURLに遷移するボタンをクリックした回数、
	 * 初回起動時のフラグ]　－　を区別するキーを定義
	 */	
	readonly string _setCntNumFileName	= PathGameDataRoot + "/setCntNum";
	/// <summary>
	/// One file per count name, all sharing this key.
	/// </summary>
	readonly string _setCntNumKey		= "setCntNum";

	/**
	 * クリックした回数を保存
	 */
	public void SetCntNumFunc(string cntName, int cntNum){
		// For example, cntName "X" gives "gameDataRoot//setCntNumX"; different names never share a
		// file, so they cannot overwrite each other.
		string fileName = _setCntNumFileName + cntName;
		ES3.Save<int>(_setCntNumKey, cntNum, fileName);
	}

	/**
	 * クリックした回数を取得
	 */
	public int GetCntNumFunc(string cntName){
		string fileName = _setCntNumFileName + cntName;

		int cntNum;
		if(ES3.FileExists(fileName)){
			try{
				cntNum = ES3.Load<int>(_setCntNumKey, fileName);
			}catch(Exception e){
				Console.WriteLine (e);
				ES3.DeleteFile (fileName);
				throw;
			}
		}else{
			// A count name never saved reads as 0.
			cntNum = 0;
		}
		return cntNum;
	}




	/**
	 * 一日に見た広告の回数
	 */
	readonly string _cntViewDayAdMovieFileName	= PathGameDataRoot  + PathCache + "/cntViewDayAdMovie";
	/// <summary>
	/// Lives under the cache path, so after DeleteCacheDirFunc the count reads 0 again.
	/// </summary>
	readonly string _cntViewDayAdMovieKey		= "cntViewDayAdMovie";

	/**
	 * 広告を見た回数を保存
	 */
	public void SetCntViewDayAdMovieFunc(int cntNum){

		// Stores the full count given by the caller; nothing is added or reset here.
		ES3.Save<int>(_cntViewDayAdMovieKey, cntNum, _cntViewDayAdMovieFileName);
	}

	/**
	 * 広告を見た回数を取得
	 */
	public int GetCntViewDayAdMovieFunc(){
		string fileName =  _cntViewDayAdMovieFileName;

		int cntNum;
		if(ES3.FileExists(fileName)){
			try{
				cntNum = ES3.Load<int>(_cntViewDayAdMovieKey, fileName);
			}catch(Exception e){
				Console.WriteLine (e);
				ES3.DeleteFile (fileName);
				throw;
			}
		}else{
			cntNum = 0;
		}
		return cntNum;
	}




	/**
	 * ごほうびガチャのスタンプの数を取得  
	 */
	readonly string _dailyBonusStampTotalNumFileName	= PathGameDataRoot + PathCommon  + "/dailyBonusStampTotalNum";
	/// <summary>
	/// App-wide stamp total in the common path.
	/// </summary>
	readonly string _dailyBonusStampTotalNumKey			= "dailyBonusStampTotalNum";

	public void SetDailyBonusStampTotalNumFunc(int totalStampNum){

		ES3.Save<int>(_dailyBonusStampTotalNumKey, totalStampNum, _dailyBonusStampTotalNumFileName);
	}

	public int GetDailyBonusStampTotalNumFunc(){

		string fileName = _dailyBonusStampTotalNumFileName;

		int dailyBonusStampTotalNum;
		// 読み込み
		if(ES3.FileExists(fileName)){
			try{
				dailyBonusStampTotalNum = ES3.Load<int>(_dailyBonusStampTotalNumKey, fileName);
			}catch(Exception e){
				Console.WriteLine (e);
				ES3.DeleteFile (fileName);
				throw;
			}
		}else{
			// 0 stamps before the first save.
			dailyBonusStampTotalNum = 0;
		}
		return dailyBonusStampTotalNum;
	}



	/**
	 * ごほうびガチャのシートを完成済みかを保存  
	 */
	readonly string _dailyBonusCompleteSheetNumFileName	= PathGameDataRoot + PathCommon  + "/dailyBonusCompleteSheet";
	/// <summary>
	/// The sheet number is appended, so each sheet has its own completion file.
	/// </summary>
	readonly string _dailyBonusCompleteSheetNumKey		= "dailyBonusCompleteSheet";

	public void SetDailyBonusCompleteSheetNumFunc(int sheetNum, Boolean isComplete){
		// For example, sheet 2 gives "gameDataRoot/common//dailyBonusCompleteSheet2".
		string fileName = _dailyBonusCompleteSheetNumFileName + sheetNum;
		ES3.Save<Boolean>(_dailyBonusCompleteSheetNumKey, isComplete, fileName);
	}

	public Boolean GetDailyBonusCompleteSheetNumFunc(int sheetNum){
		string fileName = _dailyBonusCompleteSheetNumFileName + sheetNum;

		Boolean dailyBonusCompleteSheetNum;
		// 読み込み
		if(ES3.FileExists(fileName)){
			try{
				dailyBonusCompleteSheetNum = ES3.Load<Boolean>(_dailyBonusCompleteSheetNumKey, fileName);
			}catch(Exception e){
				Console.WriteLine (e);
				ES3.DeleteFile (fileName);
				throw;
			}
		}else{
			// A sheet with no file counts as not complete.
			dailyBonusCompleteSheetNum = false;
		}
		return dailyBonusCompleteSheetNum;
	}



	/**
	 * ごほうびガチャの初回起動フラグを取得する  
	 */

	readonly string _isFirstDailyBonusCheckFileName	= PathGameDataRoot + PathCommon  + "/isFirstDailyBonusCheck";
	/// <summary>
	/// One app-wide flag file.
	/// </summary>
	readonly string _isFirstDailyBonusCheckKey 		= "isFirstDailyBonusCheck";

	public void SetIsFirstDailyBonusCheckFunc(Boolean isFirstDailyBonusCheck){
		Debug.Log("SetIsFirstDailyBonusCheckFunc");

		ES3.Save<Boolean>(_isFirstDailyBonusCheckKey, isFirstDailyBonusCheck, _isFirstDailyBonusCheckFileName);
	}

	public Boolean GetIsFirstDailyBonusCheckFunc(){

		string fileName = _isFirstDailyBonusCheckFileName;

		Boolean isFirstDailyBonusCheck = false;
		// 読み込み
		if(ES3.FileExists(fileName)){
			try{
				isFirstDailyBonusCheck = ES3.Load<Boolean>(_isFirstDailyBonusCheckKey, fileName);
			}catch(Exception e){
				Console.WriteLine (e);
				ES3.DeleteFile (fileName);
				throw;
			}
		}else{
			// A missing file reads as false, the same as a saved false.
			return false;
		}
		return isFirstDailyBonusCheck;
	}



	/**
	 * ぬり絵の解放状況を保存、取得する  
	 */

	readonly string _isUnlockNurieNumFileName	= PathGameDataRoot + PathGame + "isUnlockSpNurieNum";
	/// <summary>
	/// No slash separates this name from the number, and it sits directly in the game path rather
	/// than in a nurie directory.
	/// </summary>
	readonly string _isUnlockNurieNumKey 		= "isUnlockSpNurieNum";



	public void SetUnlockNurieNumFunc(int nurieNum, Boolean isUnlock){
		// For example, nurie 4 gives "gameDataRoot/game/isUnlockSpNurieNum4".
		string fileName = _isUnlockNurieNumFileName + nurieNum;
		ES3.Save<Boolean>(_isUnlockNurieNumKey, isUnlock, fileName);
	}

	public Boolean GetUnlockNurieNumFunc(int nurieNum){
		string fileName = _isUnlockNurieNumFileName + nurieNum;

		Boolean isUnlock = false;
		// 読み込み
		if(ES3.FileExists(fileName)){
			try{
				isUnlock = ES3.Load<Boolean>(_isUnlockNurieNumKey, fileName);
			}catch(Exception e){
				Console.WriteLine (e);
				ES3.DeleteFile (fileName);
				throw;
			}
		}else{
			// A nurie with no file counts as not unlocked.
			return false;
		}
		return isUnlock;
	}




	/**
	 * ローカルのGalleryのjsonを保存する 
	 */
	readonly string _localGalleryJsonDataFileName		= PathGameDataRoot + PathCache + "/localGalleryJsonData";
	/// <summary>
	/// Gallery data stored under the cache path, so DeleteCacheDirFunc removes it.
	/// </summary>
	readonly string _localGalleryJsonKeyStr				= "localGalleryJsonData";



	public void SetLocalGalleryJsonFunc(StatusManager.GalleryDataClass[] jsonData){
		// Concatenating an array gives its type name, not its contents, so this log shows only
		// that an array was passed.
		Debug.Log("SetLocalGalleryJsonFunc jsonData : " + jsonData);
		Debug.Log("SetLocalGalleryJsonFunc _localGalleryJsonDataFileName : " + _localGalleryJsonDataFileName);
		// The whole array is saved under one key; each call replaces the previous one.
		ES3.Save<StatusManager.GalleryDataClass[]>(_localGalleryJsonKeyStr, jsonData, _localGalleryJsonDataFileName);
	}

	public StatusManager.GalleryDataClass[] GetLocalGalleryJsonFunc(){

		string fileName = _localGalleryJsonDataFileName;

		StatusManager.GalleryDataClass[] localGalleryJson;
		// 読み込み
		if(ES3.FileExists(fileName)){
			try{
				localGalleryJson = ES3.Load<StatusManager.GalleryDataClass[]>(_localGalleryJsonKeyStr, fileName);
			}catch(Exception e){
				Console.WriteLine (e);
				// Deletes the same file as fileName, since both hold the field value.
				ES3.DeleteFile (_localGalleryJsonDataFileName);
				throw;
			}
		}else{
			// null means no local copy, whether never saved or cleared with the cache directory.
			return null;
		}
		return localGalleryJson;
	}




	/**
	 * ローカルのNurieのjsonを保存する 
	 */
	readonly string _localNurieJsonDataFileName		= PathGameDataRoot + PathCache + "/localNurieJsonData";
	/// <summary>
	/// Nurie data stored under the cache path alongside the gallery JSON.
	/// </summary>
	readonly string _localNurieJsonDataKey			= "localNurieJsonData";



	public void SetLocalNurieJsonDataFunc(StatusManager.NurieDataClass[] nurieJsonData){
		ES3.Save<StatusManager.NurieDataClass[]>(_localNurieJsonDataKey, nurieJsonData, _localNurieJsonDataFileName);
	}

	public StatusManager.NurieDataClass[] GetLocalNurieJsonDataFunc(){

		string fileName = _localNurieJsonDataFileName;

		StatusManager.NurieDataClass[] localNurieJsonData;
		// 読み込み
		if(ES3.FileExists(fileName)){
			try{
				localNurieJsonData = ES3.Load<StatusManager.NurieDataClass[]>(_localNurieJsonDataKey, fileName);
			}catch(Exception e){
				Console.WriteLine (e);
				ES3.DeleteFile (fileName);
				throw;
			}
		}else{
			// null when no local copy exists.
			return null;
		}
		return localNurieJsonData;
	}




	/**
	 * エンドロールを閲覧して終了した場合にレビューダイアログを表示するかどうか  
	 */
	readonly string _showEndReviewFileName	= PathGameDataRoot + PathDialog + "/showEndReview";
	/// <summary>
	/// One app-wide flag under the dialog path.
	/// </summary>
	readonly string _showEndReviewKey		= "showEndReview";

	public void SetShowEndReviewFunc(Boolean isShowEnd){

		ES3.Save<Boolean>(_showEndReviewKey, isShowEnd, _showEndReviewFileName);
	}

	public Boolean GetShowEndReviewFunc(){

		string fileName = _showEndReviewFileName;

		Boolean showEndReview;
		// 読み込み
		if(ES3.FileExists(fileName)){
			try{
				showEndReview = ES3.Load<Boolean>(_showEndReviewKey, fileName);
			}catch(Exception e){
				Console.WriteLine (e);
				ES3.DeleteFile (fileName);
				throw;
			}
		}else{
			// With no file, the review dialog counts as not requested.
			return false;
		}
		return showEndReview;
	}






	/**
	 * アンケートページからつぶやいたかどうか
	 */
	readonly string _isTweetCompleteQuestionFileName	= PathGameDataRoot + PathCommon + "/isTweetCompleteQuestion";
	/// <summary>
	/// One file per nurie number, all sharing this key.
	/// </summary>
	readonly string _isTweetCompleteQuestionKey			= "isTweetCompleteQuestion";
	public void SetIsTweetCompleteQuestionFunc(int nurieNum, Boolean isTweetComplete){

		string fileName = _isTweetCompleteQuestionFileName + nurieNum;
		ES3.Save<Boolean>(_isTweetCompleteQuestionKey, isTweetComplete, fileName);

		// After the local save, a server-sync coroutine is started on
		// DornelorNCMBManager.Instance, so it runs on that manager's GameObject rather than this
		// one, and that Instance must be available when this is called.
		DornelorNCMBManager.Instance.StartCoroutine(DornelorNCMBManager.Instance.SaveIsTweetCompByNurieToServerFunc(nurieNum));
	}

	public Boolean GetIsTweetCompleteQuestionFunc(int nurieNum){

		string fileName = _isTweetCompleteQuestionFileName + nurieNum;

		Boolean isTweetComplete;
		// 読み込み
		if(ES3.FileExists(fileName)){
			try{
				isTweetComplete = ES3.Load<Boolean>(_isTweetCompleteQuestionKey, fileName);
			}catch(Exception e){
				Console.WriteLine (e);
				ES3.DeleteFile (fileName);
				throw;
			}
		}else{
			// A nurie with no file reads as false.
			return false;
		}
		return isTweetComplete;
	}


	/**
	 * アンケートページからフォローボタンを押したかどうか
	 */
	readonly string _isInstagramCompleteQuestionFileName	= PathGameDataRoot + PathCommon + "/isInstagramCompleteQuestion";
	/// <summary>
	/// Per-nurie flag files under the common path.
	/// </summary>
	readonly string _isInstagramCompleteQuestionKey			= "isInstagramCompleteQuestion";
	public void SetIsInstagramCompleteQuestionFunc(int nurieNum, Boolean isInstagramComplete){

		string fileName = _isInstagramCompleteQuestionFileName + nurieNum;
		ES3.Save<Boolean>(_isInstagramCompleteQuestionKey, isInstagramComplete, fileName);

		// Starts the same SaveIsTweetCompByNurieToServerFunc coroutine as the tweet setter,
		// passing the nurie number.
		DornelorNCMBManager.Instance.StartCoroutine(DornelorNCMBManager.Instance.SaveIsTweetCompByNurieToServerFunc(nurieNum));
	}

	public Boolean GetIsInstagramCompleteQuestionFunc(int nurieNum){

		string fileName = _isInstagramCompleteQuestionFileName + nurieNum;

		Boolean isInstagramComplete;
		// 読み込み
		if(ES3.FileExists(fileName)){
			try{
				isInstagramComplete = ES3.Load<Boolean>(_isInstagramCompleteQuestionKey, fileName);
			}catch(Exception e){
				Console.WriteLine (e);
				ES3.DeleteFile (fileName);
				throw;
			}
		}else{
			return false;
		}
		return isInstagramComplete;
	}




	/**
	 * ガチャの画像の解放状況を塗り絵ごとに取得、保存する
	 */
	readonly string _gachaUnlockNumArrByNurieFileName	= PathGameDataRoot + PathGacha + "/gachaUnlockNumArrByNurieFileName";
	/// <summary>
	/// The nurie number is appended to this name, so each nurie keeps its own unlock array file.
	/// </summary>
	readonly string _gachaUnlockNumArrByNurieKey		= "gachaUnlockNumArrByNurieKey";

	public void SetGachaUnlockPanelNumArrByNurieFunc(int nurieNum, int[] unlockNumArr){
		// For example, nurie 3 gives "gameDataRoot/gacha//gachaUnlockNumArrByNurieFileName3".
		string fileName = _gachaUnlockNumArrByNurieFileName + nurieNum;
		ES3.Save<int[]>(_gachaUnlockNumArrByNurieKey, unlockNumArr, fileName);
	}

	public int[] GetGachaUnlockPanelNumArrByNurieFunc(int nurieNum){
		// This array of StatusManager.GachaPanelMaxNum zeros is only returned when no file exists.
		int[] unlockNumArr = new int[StatusManager.GachaPanelMaxNum];
		string fileName = _gachaUnlockNumArrByNurieFileName + nurieNum;

		int[] savedGachaUnlockNumArrByNurie;
		// 読み込み
		if(ES3.FileExists(fileName)){
			try{
				savedGachaUnlockNumArrByNurie = ES3.Load<int[]>(_gachaUnlockNumArrByNurieKey, fileName);
			}catch(Exception e){
				Console.WriteLine (e);
				ES3.DeleteFile (fileName);
				throw;
			}
		}else{
			return unlockNumArr;
		}
		// A saved array comes back at the length it was saved with, which need not equal
		// GachaPanelMaxNum.
		return savedGachaUnlockNumArrByNurie;
	}



	/**
	 * インストレーションidを取得する
	 */
	readonly string _installationObjectIdFileName			= PathGameDataRoot + "/installationObjectIdFileName";
	/// <summary>
	/// Both the file name and the key carry the root prefix.
	/// </summary>
	readonly string _installationObjectIdKey				= PathGameDataRoot + "/installationObjectIdKey";

	//セッター
	public void SetInstallationIdFunc(string installationObjectId){

		ES3.Save<string>(_installationObjectIdKey, installationObjectId, _installationObjectIdFileName);
	}

	public string GetInstallationIdFunc(){

		string fileName = _installationObjectIdFileName;

		// Starts as "", so a missing file or a failed load both return the empty string.
		string installationObjectId = "";
		if(ES3.FileExists(fileName)){
			try{
				installationObjectId = ES3.Load<string>(_installationObjectIdKey, fileName);
			}catch(Exception e){
				Console.WriteLine (e);
				// The failure is not rethrown here: the file is removed and "" is returned, so
				// callers treat "" as having no id.
				ES3.DeleteFile (fileName);
			}
		}
		return installationObjectId;
	}



	/**
	 * ログインidを取得する
	 */
	readonly string _loginIdFileName	= PathGameDataRoot + "/loginIdFileName";
	/// <summary>
	/// Main login id file; a separate backup file is declared further down.
	/// </summary>
	readonly string _loginIdKey			= PathGameDataRoot + "/loginIdKey";

	//セッター
	public void SetLoginIdFunc(string email){

		ES3.Save<string>(_loginIdKey, email, _loginIdFileName);
	}

	public string GetLoginIdFunc(){

		string fileName = _loginIdFileName;

		// "" when no login id file exists.
		string loginId = "";
		if(ES3.FileExists(fileName)){
			try{
				loginId = ES3.Load<string>(_loginIdKey, fileName);
			}catch(Exception e){
				Console.WriteLine (e);
				ES3.DeleteFile (fileName);
				// On a failed load the backup is read and written back as the main id, so the next
				// call reads the main file again; if the backup is missing too, "" is written and
				// returned.
				loginId = GetLoginIdBackUpFunc();
				SetLoginIdFunc(loginId);
			}
		}
		return loginId;
	}

	/// <summary>
	/// Removes only the main file; afterwards GetLoginIdFunc returns "", because the backup is
	/// consulted only when a present file fails to load, not when it is absent.
	/// </summary>
	public void DeleteLoginIdFunc(){
		if(ES3.FileExists(_loginIdFileName)){
			ES3.DeleteFile (_loginIdFileName);
		}
	}




	/// <summary>
	/// Backup copy of the login id, read by GetLoginIdFunc when the main file fails to load.
	/// </summary>
	readonly string _loginIdBackUpFileName	= PathGameDataRoot + "/loginIdBackUpFileName";
	readonly string _loginIdBackUpKey			= PathGameDataRoot + "/loginIdBackUpKey";

	//セッター
	public void SetLoginIdBackUpFunc(string id){

		// SetLoginIdFunc does not write this backup, so it stays in sync only when callers save
		// both.
		ES3.Save<string>(_loginIdBackUpKey, id, _loginIdBackUpFileName);
	}

	public string GetLoginIdBackUpFunc(){

		string fileName = _loginIdBackUpFileName;

		string loginId = "";
		if(ES3.FileExists(fileName)){
			try{
				loginId = ES3.Load<string>(_loginIdBackUpKey, fileName);
			}catch(Exception e){
				Console.WriteLine (e);
				// As with the installation id, the error is swallowed and "" is returned.
				ES3.DeleteFile (fileName);
			}
		}
		return loginId;
	}

	public void DeleteLoginIdBackupFunc(){
		if(ES3.FileExists(_loginIdBackUpFileName)){
			ES3.DeleteFile (_loginIdBackUpFileName);
		}
	}




	/**
	 * アセットバンドル
	 */
	readonly string _assetBundleFileName		= PathGameDataRoot + PathCache + "/assetBundleFileName";
	/// <summary>
	/// Shared by every asset file; the stripped asset name is appended to the file name above.
	/// </summary>
	readonly string _assetBundleKey			= "assetBundleKey";

	//セッター
	public void SetAssetBundleFunc(byte[] assetBytes, string assetName){

		// Removes every occurrence of the server base URL plus directory; a name prefix + "x/y"
		// becomes "x/y" and is stored in "gameDataRoot/cache//assetBundleFileNamex/y", while a
		// name without the prefix is used unchanged and a null name throws here.
		assetName = assetName.Replace(StatusManager.ServerBaseNurieURL + StatusManager.ServerDir, "");

		Debug.Log("assetName : " + assetName);
		string fileName = _assetBundleFileName + assetName;
		Debug.Log("fileName : " + fileName);
		// The bytes are stored as one value, each asset in its own file.
		ES3.Save<byte[]>(_assetBundleKey, assetBytes, fileName);
	}

	public byte[] GetAssetBundleFunc(string assetName){

		// Same stripping as the setter, so a full URL and its stripped form resolve to the same
		// file.
		assetName = assetName.Replace(StatusManager.ServerBaseNurieURL + StatusManager.ServerDir, "");
		string fileName = _assetBundleFileName + assetName;

		byte[] assetByte;
		if(ES3.FileExists(fileName)){
			try{
				assetByte = ES3.Load<byte[]>(_assetBundleKey, fileName);
			}catch(Exception e){
				Console.WriteLine (e);
				ES3.DeleteFile (fileName);
				throw;
			}
		}else{
			// null means the asset is not cached locally.
			return null;
		}
		return assetByte;
	}


	public void DeleteAssetBundleFunc(string assetName){
		// Same name derivation as the setter and getter.
		assetName = assetName.Replace(StatusManager.ServerBaseNurieURL + StatusManager.ServerDir, "");
		string fileName = _assetBundleFileName + assetName;
		if(ES3.FileExists (fileName)) {
			try{
				// Nothing happens when the file is absent; a failed delete is logged and rethrown.
				ES3.DeleteFile (fileName);
			} catch(Exception e){
				Console.WriteLine (e);
				throw;
			}
		}
	}

	public void DeleteCacheDirFunc(){
		
		// Resolves to "gameDataRoot/cache/".
		string dirName = PathGameDataRoot + PathCache;
		if(ES3.DirectoryExists (dirName)) {
			try{
				// Removes the directory together with every file under it, so the cached values
				// above return to their defaults (null, 0 or the current time) on the next read.
				ES3.DeleteDirectory (dirName);
				Debug.Log("dirName : " + dirName);
			} catch(Exception e){
				Console.WriteLine (e);
				throw;
			}
		}
	}
}
