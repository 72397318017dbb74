/*
 * Drives the coloring screen. InitFunc is a coroutine that waits for StatusManager, picks the
 * selected picture's data, then runs asset bundle loading, object setup, block parts, palette and
 * history setup in a fixed order, and captures camera and root defaults before opening the screen
 * to touch. The static IsCanTouchBlockParts flag and IsInit stay false until that chain ends in
 * normal mode. In recovery mode (picture cleared but no saved clear image), block colors come from
 * the server and the clear handler runs instead. Update accumulates play time while
 * IsCountPlayTime is set; other methods switch between play, color edit and browse layouts, judge
 * clearing and reset the game.
 */
using BitBenderGames;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

/// <summary>
/// ぬりえ画面の各機能の読み込み、初期化、ぬりえの完成の管理を行うクラス。
/// </summary>
public class NurieManager : MonoBehaviour {
	/// <summary>
	/// ブロックのタップ許可を管理する。
	/// </summary>
	public static bool IsCanTouchBlockParts;

	/// <summary>
	/// 画像生成時のぬりえの色を表すインデックス値の最大数。
	/// インデックス値[0, 1, 2,...]と登録した色数[green, red, blue,...]だと、
	/// インデックスの最大数が３の場合は、登録色数＝４色になる。
	/// </summary>
	public readonly int ColorMaxNum = 3;

	/// <summary>
	/// trueの場合、クリア状態からの画像生成を示す。
	/// </summary>
	public bool _isNurieClearImageGenMode;

	/// <summary>
	/// タップしたブロック番号。-1 の場合は未選択。
	/// </summary>
	public int TapBlockNum = -1;
	
	/// <summary>
	/// デバッグ表示用
	/// </summary>
	[SerializeField]
	private Text _DebugText;
	
	///<summary>
	///ぬりえルートオブジェクト（拡大縮小に使用）
	///</summary>
	public GameObject NurieRootGo;
	///<summary>
	///拡大縮小に使用したぬりえカメラオブジェクトのデフォルトの座標値
	///</summary>
	public Vector3 DefNurieCameraGoPosV3;
	///<summary>
	///拡大縮小に使用したぬりえカメラオブジェクトのデフォルトのサイズ
	///</summary>
	public float DefNurieCameraSize;
	///<summary>
	///ぬりえのBgの画像
	///</summary>
	public Image ImageNurieBg;

	/// <summary>
	/// ぬりえのカメラの管理
	/// </summary>
	public Camera NurieCamera;

	/// <summary>
	/// このスクリプトを含めた、ぬりえ機能のオブジェクトや、ぬりの機能を使用できるかの、初期化の判定。
	/// </summary>
	public bool IsInit;
	/// <summary>
	/// カラーパレットの編集モードのオン、オフ判定
	/// </summary>
	public bool IsColorEditMode;

	/// <summary>
	/// Camera passed to RectangleContainsScreenPoint in IsTapBlockArrFunc when testing the pointer
	/// against the ignore areas.
	/// </summary>
	[SerializeField]
	private Camera _uiCamera;
	/// <summary>
	/// Disabled in browse mode and color edit mode; re-enabled by ResetGameFunc and when leaving
	/// edit mode.
	/// </summary>
	[SerializeField]
	private TouchInputController _touchInputController;

	/// <summary>
	/// Its Camera component supplies the zoom size and position captured in InitFunc, which
	/// ResetContentScaleAndPosFunc restores.
	/// </summary>
	[SerializeField]
	private MobileTouchCamera _mobileTouchCamera;

	[SerializeField]
	private LoadAssetBundleManager _loadAssetBundleManager;

	[SerializeField]
	private SetNurieManager _setNurieManager;

	[SerializeField]
	private BlockPartsManager _blockPartsManager;

	[SerializeField]
	private HintManager _hintManager;

	[SerializeField]
	private NurieColorManager _nurieColorManager;

	[SerializeField]
	private ColorEditModeManager _colorEditModeManager;

	[SerializeField]
	private NurieHistoryManager _nurieHistoryManager;

	[SerializeField]
	private NurieClearJudgeManager _nurieClearJudgeManager;

	[SerializeField]
	private BlinkContactSameColorManager _blinkContactSameColorManager;

	[SerializeField]
	private NuriePlayModeManager _nuriePlayModeManager;

	/// <summary>
	/// Replaced in InitFunc by the component found on the object named SoundManager, so the
	/// inspector value is not kept.
	/// </summary>
	[SerializeField]
	private SoundManager _soundManager;

	/// <summary>
	/// ブロックのタップ可能な範囲を調整する。
	/// </summary>
	[SerializeField]
	private RectTransform[] _rtTapBlockArr;

	/// <summary>
	/// デバッグ表示用
	/// </summary>
	[SerializeField]
	private Text _debugText;

	/// <summary>
	/// Replaced in InitFunc and again in GameClearFunc by scene lookups.
	/// </summary>
	[SerializeField]
	private ParticleManager _particleManager;

	/// <summary>
	/// ゲームクリア時の処理を管理するクラス。
	/// </summary>
	[SerializeField]
	private GameClearManager _gameClearManager;

	/// <summary>
	/// BrowseModeのときにアクティブにする。
	/// </summary>
	[SerializeField]
	private GameObject _browseModeRootGo;
	/// <summary>
	/// earser画像のオブジェクトをまとめたルートオブジェクト。
	/// </summary>
	[SerializeField]
	private GameObject _btnColorRootGo;
	/// <summary>
	/// 下のボタンオブジェクトをまとめたルートオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject _bottomBtnRootGo;

	/// <summary>
	/// ぬり絵の編集モードを呼び出すボタン
	/// </summary>
	[SerializeField]
	private GameObject _btnColorEditGo;
	/// <summary>
	/// ヘッダー上のボタン類のルートオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject _headerUITapBlockGo;

	/// <summary>
	/// ブロックパーツの接触情報を格納した配列
	/// </summary>
	public int[][] BlockPartsContactInfoArr;
	/// <summary>
	/// ブロックの変更用スプライト
	/// </summary>
	public GameObject[] BlockPartsGoArr;

	/// <summary>
	/// Line sprite objects per block part, index-aligned with BlockPartsGoArr and the block parts
	/// class array; all start inactive.
	/// </summary>
	public GameObject[] LineBlockPartsGoArr;

	/// <summary>
	/// ぬり絵の合成ゲームの時間計測をするかどうか
	/// </summary>
	public bool IsCountPlayTime;
	/// <summary>
	/// Seconds of play accumulated in Update, reset to zero by ResetGameFunc and passed to
	/// GameClearManager on clear.
	/// </summary>
	[SerializeField]
	private float _playTime;
	/// <summary>
	/// Time since the play time was last saved; Update clears it each time it passes five seconds.
	/// </summary>
	private float _waitDeltaTime;
	/// <summary>
	/// 拡大率を変更したカメラの、デフォルトのサイズ。
	/// </summary>
	private float _defNurieCameraOrthographicSize;
	/// <summary>
	/// 拡大率を変更したカメラの、デフォルトの座標値。
	/// </summary>
	private Vector3 _defNurieCameraPosV3;
	/// <summary>
	/// wakuGoの変数
	/// </summary>
	private GameObject _wakuGo;

	/// <summary>
	/// 選択された色
	/// </summary>
	public int SelectColorNum;

	/// <summary>
	/// Scale of NurieRootGo captured in InitFunc; NuriePlayModeManager restores it when leaving
	/// color edit mode.
	/// </summary>
	public Vector3 DefNurieRootGoScaleV3;

	void Start(){
		IsColorEditMode = false;
	}
	
	/// <summary>
	/// こまかい処理はここに書かない！
	/// </summary>
	void Update(){
		// At 60 fps each frame adds about 0.0167 s to both counters, so the play time is written
		// roughly every 5.0 to 5.02 s; the overshoot past 5 is dropped when the wait counter is
		// reset, not carried over.
		if (IsCountPlayTime) {
			_playTime += Time.deltaTime;
			_waitDeltaTime += Time.deltaTime;
			if (_waitDeltaTime > 5.0f) {
				_waitDeltaTime = 0.0f;
				DataManager.Instance.SetStagePlayTimeFunc (StatusManager.SelectNurieAssetNum1St, _playTime);
			}
		}
	}

	/// <summary>
	/// ぬりえの初期化処理
	/// </summary>
	/// <returns>The init func.</returns>
	public IEnumerator InitFunc(){
		Debug.Log ("1 NurieManager InitFunc");

		DateTime initStartTime = DateTime.Now;

		// Taps stay blocked for the whole load and, on the recovery branch, are never reopened
		// here.
		IsCanTouchBlockParts = false;
		// Must run before SetBtnColorStartScaleAnimationFunc, which grows the buttons from the
		// zero scale set here.
		SetBtnColorStartPosAndScaleFunc ();

		// The loading overlay is hidden again near the end of InitFunc, after the minimum 2.5 s
		// display.
		GameObject nowLoadingGo = Instantiate ((GameObject)Resources.Load ("Prefabs/Common/CanvasNowLoading"));
		nowLoadingGo.SetActive (true);

		_soundManager = GameObject.Find("SoundManager").GetComponent<SoundManager>();
		_particleManager = FindObjectOfType<ParticleManager> ();

		ImageNurieBg = GameObject.Find ("nurieBg").GetComponent<Image>();

		Canvas[] canvasArr = FindObjectsOfType<Canvas> ();
		for (int i = 0; i < canvasArr.Length; i++) {
			Canvas tmpCanvas = canvasArr [i];
			// Only canvases with a CanvasScaler in ScaleWithScreenSize mode are registered with
			// StatusManager, together with their world camera.
			bool isMatchCanvasScaler = tmpCanvas.GetComponent<CanvasScaler> () && tmpCanvas.GetComponent<CanvasScaler> ().uiScaleMode == CanvasScaler.ScaleMode.ScaleWithScreenSize;
			if (isMatchCanvasScaler) {
				StatusManager.Instance.SetCanvasAcceptValFunc (tmpCanvas, tmpCanvas.worldCamera);
			}
		}

		Debug.LogWarning ("1b StatusManager IsInit");
		// Polls once per frame; the lookups below read StatusManager data, so they wait for this
		// flag.
		while (StatusManager.IsInit == false) {
			yield return null;
		}

		int selectNumInGallery = StatusManager.SelectNumInGalleryArr [StatusManager.SelectGalleryTypeName];
		Debug.Log ("selectNumInGallery : " + selectNumInGallery);

		Debug.Log ("StatusManager.NurieAllDataClassArr.Length : " + StatusManager.NurieAllDataClassArr.Length);

		// Matches the asset name with "nurie" removed against the selected number, e.g. "nurie12"
		// parses to 12. A remainder that is not an integer makes Convert.ToInt32 throw; with no
		// match, SelectNurieDataClass keeps whatever it held before.
		for (int i = 0; i < StatusManager.NurieAllDataClassArr.Length; i++) {
			if (Convert.ToInt32 (StatusManager.NurieAllDataClassArr [i].QAssetName.Replace ("nurie", "")) == StatusManager.SelectNurieAssetNum1St) {
				StatusManager.SelectNurieDataClass = StatusManager.NurieAllDataClassArr [i];
				break;
			}
		}

		Debug.Log (" StatusManager.SelectNurieDataClass.QId : " + StatusManager.SelectNurieDataClass.QId);
		Debug.Log (" StatusManager.SelectNurieDataClass.QNameJp : " + StatusManager.SelectNurieDataClass.QNameJp);
		Debug.Log (" StatusManager.SelectNurieDataClass.QBgColor1 : " + StatusManager.SelectNurieDataClass.QBgColor1);
		Debug.Log (" StatusManager.SelectNurieDataClass.QBgColor2 : " + StatusManager.SelectNurieDataClass.QBgColor2);

		DateTime startTime = DateTime.Now;

		DateTime allStartTime = DateTime.Now;

		// Records this picture as the last played one, per gallery type and overall, before any
		// loading starts.
		int galleryTypeIndex = StatusManager.Instance.ConvertSelectGalleryTypeToNumFunc ();
		DataManager.Instance.SetLastPlayGalleryNumArr(galleryTypeIndex, selectNumInGallery);
		DataManager.Instance.SetLastPlayNurieNumFunc (StatusManager.SelectNurieAssetNum1St, selectNumInGallery, StatusManager.SelectGalleryTypeName);

		TapBlockNum = -1;


		// After the bundle manager's InitFunc finishes, this still polls each frame until the
		// loaded data is present, since everything from SetNurieManager on reads it.
		yield return StartCoroutine (_loadAssetBundleManager.InitFunc ());
		while (_loadAssetBundleManager.LoadedAssetBundleData == false) {
			yield return null;
		}

		Debug.Log ("1 elapse asset bundle load time : " + (DateTime.Now - startTime).TotalSeconds);

		Debug.Log ("2 NurieManager InitFunc");
		startTime = DateTime.Now;

		yield return StartCoroutine (_setNurieManager.InitFunc (_loadAssetBundleManager.LoadedAssetBundleData));
		Debug.Log ("2 elapse set game object time : " + (DateTime.Now - startTime).TotalSeconds);

		Debug.Log ("3 NurieManager InitFunc");
		startTime = DateTime.Now;

		_blockPartsManager.InitFunc ();
		Debug.Log ("3a elapse set game object time : " + (DateTime.Now - startTime).TotalSeconds);

		startTime = DateTime.Now;
		// Contact data is parsed from the same bundle data, only after the block parts manager has
		// been initialized.
		yield return _blockPartsManager.StartCoroutine (_blockPartsManager.SetBlockPartsContactStrToArrFunc (_loadAssetBundleManager.LoadedAssetBundleData));
		Debug.Log ("3b elapse set game object time : " + (DateTime.Now - startTime).TotalSeconds);

		Debug.Log ("4 NurieManager InitFunc");
		startTime = DateTime.Now;
		// ぬりえの縁取り　波線　黒
		_wakuGo = NurieRootGo.transform.Find("nurie" + StatusManager.SelectNurieAssetNum1St + "_wakuBig").gameObject;
		Debug.Log ("4 elapse set waku go time : " + (DateTime.Now - startTime).TotalSeconds);

		//　ぬり絵で必要な色　３色・・（４色）
		Debug.Log ("5 NurieManager InitFunc");
		startTime = DateTime.Now;
		// The palette coroutine completes before block parts are restored and history is
		// initialized on the next lines.
		yield return _nurieColorManager.StartCoroutine (_nurieColorManager.InitFunc ());
		Debug.Log ("5 elapse set color time : " + (DateTime.Now - startTime).TotalSeconds);

		_blockPartsManager.RestorationBlockPartsFunc ();

		Debug.Log ("6 NurieManager InitFunc");
		_nurieHistoryManager.InitFunc ();

		Debug.Log ("6 all elapse time : " + (DateTime.Now - allStartTime).TotalSeconds);

		// Read while touch is still blocked, so these values describe the camera before any user
		// zoom.
		_defNurieCameraOrthographicSize = _mobileTouchCamera.GetComponent<Camera> ().orthographicSize;
		_defNurieCameraPosV3 = _mobileTouchCamera.GetComponent<Camera> ().transform.localPosition;

		// Both arrays are built from the block parts class array, so they can be filled only after
		// the block parts manager is set up above.
		SetBlockPartsGoArrFunc ();

		SetLineBlockPartsGoArrFunc ();

		// The reset request is consumed once and cleared, so a later load starts without
		// resetting.
		if (StatusManager.IsGameResetStart) {
			ResetGameFunc ();
		}
		StatusManager.IsGameResetStart = false;

		// NurieRootGo is re-fetched by name; its scale and NurieCamera's position and size become
		// the defaults NuriePlayModeManager restores on leaving edit mode.
		NurieRootGo = GameObject.Find ("NurieRootGo");
		DefNurieRootGoScaleV3 = NurieRootGo.transform.localScale;
		DefNurieCameraGoPosV3 = NurieCamera.transform.localPosition;
		DefNurieCameraSize = NurieCamera.orthographicSize;

		// クリア状態からの復帰の生成モードか判定
		_isNurieClearImageGenMode = CheckRecoveryModeFunc();

		// On the recovery branch the color buttons stay at zero scale and no tap-ignore areas are
		// created.
		if (_isNurieClearImageGenMode == false) {
			SetBtnColorStartScaleAnimationFunc ();
			SetIgnoreTapRtArrFunc ();
		}

		// Keeps the overlay for at least 2.5 s from the start of InitFunc: if setup took 1.8 s the
		// coroutine waits 0.7 s more; at 3 s the remainder is negative and there is no wait.
		float remainTimeF = (float)(2.5 - (DateTime.Now - initStartTime).TotalSeconds);
		if (remainTimeF > 0.0f) {
			yield return new WaitForSeconds (remainTimeF);
		}

		// The cleared dialog appears only for a previously cleared picture opened normally, not
		// when rebuilding the clear image.
		if (DataManager.Instance.GetIsStageClearFunc (StatusManager.SelectNurieAssetNum1St) && _isNurieClearImageGenMode == false) {
			GameObject goNow = Instantiate ((GameObject)Resources.Load ("Prefabs/Dialog/CanvasDialogCleared"));
			goNow.SetActive (true);
			goNow.name = "CanvasDialogCleared";
		}

		nowLoadingGo.SetActive (false);

		// The restore coroutine is started but not awaited, so GameClearManager is called at once
		// with -1 as play time; IsInit and the touch flags stay false on this branch.
		if (_isNurieClearImageGenMode) {
			StartCoroutine (RestoreClearBlockPartsFunc ());
			_gameClearManager.GameClearFunc (StatusManager.SelectNurieAssetNum1St, -1.0f);
		} else {
			IsCanTouchBlockParts = true;
			IsInit = true;
			IsCountPlayTime = true;
		}
	}
	/// <summary>
	/// ぬり絵生成モードの場合はtrueを返す。
	/// </summary>
	/// <returns><c>true</c>, if recovery mode func was checked, <c>false</c> otherwise.</returns>
	public bool CheckRecoveryModeFunc ()
	{
		// Recovery applies when the picture is marked cleared but no clear image exists in
		// persistent storage; for picture 5 the file checked is
		// persistentDataPath/nurieClearImg5.png.
		bool result = false;

		string checkFilePathStr = "nurieClearImg" + StatusManager.SelectNurieAssetNum1St + ".png";
		checkFilePathStr = Application.persistentDataPath + "/" + checkFilePathStr;

		if (DataManager.Instance.GetIsStageClearFunc (StatusManager.SelectNurieAssetNum1St)
			&& System.IO.File.Exists (checkFilePathStr) == false) {
			result = true;
		}
		return result;
	}

	private void SetBtnColorStartPosAndScaleFunc ()
	{
		int nurieNum = StatusManager.SelectNurieAssetNum1St;
		bool isUnlockColorEdit = DataManager.Instance.GetUnLockColorEditByNurieNumFunc (nurieNum);
		bool isStageClear = DataManager.Instance.GetIsStageClearFunc (nurieNum);

		bool isShowColorEditUnlockBtn = isUnlockColorEdit;
		_btnColorEditGo.gameObject.SetActive (isShowColorEditUnlockBtn);

		// Every color button starts at zero scale; when the edit button is hidden each one also
		// moves 55 units right of its current local position, e.g. x = -100 becomes -45.
		for (int i = 0; i < _btnColorRootGo.transform.childCount; i++) {
			Transform tmpTran = _btnColorRootGo.transform.GetChild (i);
			tmpTran.transform.localScale = Vector3.zero;
			if (isShowColorEditUnlockBtn == false) {
				tmpTran.transform.localPosition += Vector3.right * 55.0f;
			}
		}
	}

	private void SetBtnColorStartScaleAnimationFunc ()
	{
		for (int i = 0; i < _btnColorRootGo.transform.childCount; i++) {
			// DOTween grows each button to scale 1 over 0.4 s with a bouncing ease, staggered by
			// 0.25 s: child 0 starts at 0.5 s, child 1 at 0.75 s, child 2 at 1.0 s.
			_btnColorRootGo.transform.GetChild (i).transform.DOScale (1.0f, 0.4f).SetEase (Ease.OutBounce).SetDelay (0.5f + i * 0.25f);
		}
	}

	/// <summary>
	/// ブロックパーツたちの色変更用のスプライトのオブジェクトを格納した配列をセットする。
	/// </summary>
	private void SetBlockPartsGoArrFunc(){
		
		// Index i matches index i of the block parts class array; each object is looked up by the
		// blockParts prefix plus the part's BlockPartsNum, and a missing child makes .gameObject
		// throw.
		BlockPartsClass[] tmpBlockPartsClassArr = _blockPartsManager.GetBlockPartsClassArrFunc ();
		BlockPartsGoArr = new GameObject[tmpBlockPartsClassArr.Length];

		GameObject blockPartsRootGo = GameObject.Find("BlockPartsRootGo");
		for (int i = 0; i < tmpBlockPartsClassArr.Length; i++) {
			BlockPartsGoArr [i] = blockPartsRootGo.transform.Find ("blockParts" + tmpBlockPartsClassArr[i].BlockPartsNum).gameObject;
		}
	}

	/// <summary>
	/// ブロックパーツたちの線のスプライトのオブジェクトを格納した配列をセットする。
	/// </summary>
	private void SetLineBlockPartsGoArrFunc(){

		BlockPartsClass[] tmpBlockPartsClassArr = _blockPartsManager.GetBlockPartsClassArrFunc ();
		LineBlockPartsGoArr = new GameObject[tmpBlockPartsClassArr.Length];

		// Same lookup under LineBlockPartsRootGo with the lineBlockParts prefix; each line object
		// is switched off as soon as it is found.
		GameObject blockPartsRootGo = GameObject.Find("LineBlockPartsRootGo");
		for (int i = 0; i < tmpBlockPartsClassArr.Length; i++) {
			LineBlockPartsGoArr [i] = blockPartsRootGo.transform.Find ("lineBlockParts" + tmpBlockPartsClassArr[i].BlockPartsNum).gameObject;
			LineBlockPartsGoArr [i].SetActive(false);
		}
	}

	/// <summary>
	/// ぬりえの完成を判定する。
	/// </summary>
	/// <returns><c>true</c>, if game clear func was judged, <c>false</c> otherwise.</returns>
	public bool JudgeIsGameClearFunc(){
		// Delegates the verdict to NurieClearJudgeManager and mirrors it on the debug text when
		// that field is assigned.
		bool result = _nurieClearJudgeManager.IsJudgeClearFunc ();
		if (_DebugText) {
			_DebugText.text = result ? "クリア" : "no クリア";
		}
		return result;
	}

	/// <summary>
	/// ゲームクリア時に、ぬりえ完成の演出と各エフェクトの処理を行う。
	/// </summary>
	public void GameClearFunc(){
		GameStatusManager.IsGameClear = true;
		ResetContentScaleAndPosFunc ();

		// Looks up the particle manager by object name each time and turns off its clear particles
		// before GameClearManager runs.
		_particleManager = GameObject.Find("ParticleManager").GetComponent<ParticleManager>();
		_particleManager.OffGameClearParticleFunc ();

		_gameClearManager.GameClearFunc(StatusManager.SelectNurieAssetNum1St, _playTime);

		// Particles and the clear sound are skipped when the play time equals -1, the value
		// InitFunc passes to GameClearManager in recovery mode.
		if (_playTime != -1f) {
			_particleManager.GameClearFunc ();
			_soundManager.PlayGameClearSeFunc ();
		}
	}
	/// <summary>
	/// 選択中の色の色情報を返す。
	/// </summary>
	/// <returns>The select color func.</returns>
	/// <param name="selectColor">Select color.</param>
	public Color GetSelectColorFunc(int selectColor){
		return _nurieColorManager.GetSelectColorFunc (selectColor);
	}

	/// <summary>
	/// ぬりえ用の色情報の配列を取得する。
	/// </summary>
	/// <returns>The nurie color arr func.</returns>
	public Color[] GetNurieColorArrFunc(){
		return _nurieColorManager.GetNurieColorArrFunc ();
	}

	/// <summary>
	/// NurieHistoryManager クラスの SetHistoryFunc を呼び出し各ブロックパーツの情報を保存する。
	/// </summary>
	public void SetHistoryFunc(){
		_nurieHistoryManager.SetHistoryFunc ();
	}

	/// <summary>
	/// ヘッダーメニューのコントロパネルから呼び出す。
	/// ぬりえの初期化をする。
	/// </summary>
	public void ResetGameFunc(){
		int nurieNum = StatusManager.SelectNurieAssetNum1St;

		// Clears block colors and history, wipes the saved clear flag, play time and clear-effect
		// flag for this picture, and restarts the timer from zero.
		_blockPartsManager.ResetGameFunc ();
		_nurieHistoryManager.ResetGameFunc ();
		DataManager.Instance.SetIsStageClearFunc (nurieNum, false);
		DataManager.Instance.SetStagePlayTimeFunc (nurieNum, 0.0f);
		DataManager.Instance.SetIsPlayClearEffectFunc (nurieNum, false);
		IsCountPlayTime = true;
		_playTime = 0.0f;

		// This undoes what SetNurieBrowseModeFunc switched off, except IsCanTouchBlockParts, which
		// the reset dialog sets.
		_touchInputController.enabled = true;
		_mobileTouchCamera.gameObject.GetComponent<MobileTouchCamera> ().enabled = true;
		_btnColorRootGo.SetActive (true);
		_bottomBtnRootGo.SetActive (true);
		_browseModeRootGo.SetActive (false);
	}

	/// <summary>
	/// ぬりえの完成時のぬりえ表示モードから、ぬり絵編集モードへの切り替え。
	/// </summary>
	public void ChangePlayModeFunc(){
		// The flag is flipped first because NuriePlayModeManager chooses the layout by reading it.
		IsColorEditMode = !IsColorEditMode;
		_nuriePlayModeManager.ChangePlayModeFunc ();
	}

	/// <summary>
	/// カラーパレットの編集モードの終了と、ぬり絵完成モードへの切り替え
	/// </summary>
	public void CancelColorEditFunc(){
		// Ends editing by toggling the mode again, so it leaves edit mode only while
		// IsColorEditMode is true.
		ChangePlayModeFunc ();
	}

	/// <summary>
	/// タップ判定を無効にするためのスプライトを複製し、タップ判定に使用しないスプライトに、ローカル座標、サイズを調整する。
	/// </summary>
	public void SetIgnoreTapRtArrFunc(){
		// Clones the header tap-block object under the same parent, copies its local position and
		// scale, tags it IgnoreTap, then moves it under the parent of headerBtnArea.
		GameObject tmpClone = Instantiate (_headerUITapBlockGo, _headerUITapBlockGo.transform.parent);
		tmpClone.transform.localPosition = _headerUITapBlockGo.transform.localPosition;
		tmpClone.transform.localScale = _headerUITapBlockGo.transform.localScale;
		tmpClone.tag = "IgnoreTap";
		tmpClone.transform.SetParent (GameObject.Find ("headerBtnArea").transform.parent);
		// Activated before the tag search, because FindGameObjectsWithTag returns only active
		// objects.
		tmpClone.SetActive (true);

		GameObject[] trTapBlockRootArr = GameObject.FindGameObjectsWithTag ("IgnoreTap");
		Debug.LogWarning ("trTapBlockRootArr.Length : " + trTapBlockRootArr.Length);

		_rtTapBlockArr = new RectTransform[trTapBlockRootArr.Length];
		// Each tagged object's Image is disabled, so the area is invisible while its RectTransform
		// still serves for hit testing.
		for (int i = 0; i < trTapBlockRootArr.Length; i++) {
			_rtTapBlockArr [i] = trTapBlockRootArr [i].GetComponent<RectTransform>();
			Image tmpImage = _rtTapBlockArr [i].GetComponent<Image> ();
			if (tmpImage) {
				tmpImage.enabled = false;
			}
		}
	}

	/// <summary>
	/// ブロックが配置された領域にあるスプライトのブロックをタップした
	/// </summary>
	/// <returns><c>true</c>, if tap block arr func was ised, <c>false</c> otherwise.</returns>
	public bool IsTapBlockArrFunc(){
		// Returns true on the first ignore area that contains the current pointer position; null
		// or destroyed entries fail the check. The areas come from the last SetIgnoreTapRtArrFunc
		// call.
		for (int i = 0; i < _rtTapBlockArr.Length; i++) {
			if (_rtTapBlockArr [i] && RectTransformUtility.RectangleContainsScreenPoint (_rtTapBlockArr [i], Input.mousePosition, _uiCamera)) {
				Debug.LogWarning ("ブロックエリア　タップ");
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 拡大時のカメラ情報の初期状態への変更。
	/// </summary>
	public void ResetContentScaleAndPosFunc(){
		// Restores the size and position captured from the touch camera's Camera in InitFunc.
		NurieCamera.orthographicSize = _defNurieCameraOrthographicSize;
		NurieCamera.transform.localPosition = _defNurieCameraPosV3;
	}
	/// <summary>
	/// BrowseModeかどうかを返す。
	/// </summary>
	/// <returns><c>true</c>, if browse mode was gotten, <c>false</c> otherwise.</returns>
	public bool GetBrowseMode(){
		// The browse root is turned on by SetNurieBrowseModeFunc and off by ResetGameFunc.
		return _browseModeRootGo.activeSelf;
	}

	/// <summary>
	/// デバッグ機能のクリア状態への変更のメソッドを呼び出す。
	/// </summary>
	public void DebugRestoreClearColorFunc(){
		Debug.Log ("DebugRestoreClearColorFunc");
		StartCoroutine (DebugRestoreClearBlockPartsFunc ());
	}
	IEnumerator RestoreClearBlockPartsFunc(){
		int[] blockPartsColorNumArr = null;
		Color[] colorArr = _nurieColorManager.NurieColorArr;

		// A null result is ignored. Otherwise entry -1 paints a block white and any other value
		// indexes the palette, e.g. [0, 2, -1] gives palette color 0, palette color 2 and white.
		// The result must not be longer than the block parts array, and its values must be valid
		// palette indexes; the numbers are then saved through DataManager.
		StartCoroutine (DornelorNCMBManager.Instance.LoadNurieDataFromServerFunc (StatusManager.SelectNurieAssetNum1St, (int[] result) => {
			if (result == null) return;
			blockPartsColorNumArr = result;
			colorArr = _nurieColorManager.NurieColorArr;

			BlockPartsClass[] blockPartsClassArr = _blockPartsManager.GetBlockPartsClassArrFunc ();
			for (int i = 0; i < blockPartsColorNumArr.Length; i++) {
				Color tmpBlockPartsColor;
				if (blockPartsColorNumArr [i] == -1) {
					tmpBlockPartsColor = Color.white;
				} else {
					tmpBlockPartsColor = colorArr [blockPartsColorNumArr [i]];
				}

				blockPartsClassArr[i].ColorNum = blockPartsColorNumArr[i];
				blockPartsClassArr [i].Color = tmpBlockPartsColor;
				blockPartsClassArr [i].Image.color = tmpBlockPartsColor;
			}
			DataManager.Instance.SetBlockPartsColorNumArr (StatusManager.SelectNurieAssetNum1St, blockPartsColorNumArr);
			return;}
			));
		// Yields one frame and ends without waiting for the server coroutine, which applies the
		// colors whenever its callback fires.
		yield return null;

	}

	IEnumerator DebugRestoreClearBlockPartsFunc(){
		// Polls once per frame until the download completes, then applies colors only if no error
		// was reported.
		WWW www = new WWW (StatusManager.ServerBaseNurieURL + StatusManager.ServerDir + "/nurieClearText/nurieClearData" + StatusManager.SelectNurieAssetNum1St + ".txt");
		while (www.isDone == false) {
			yield return null;
		}

		Debug.LogWarning ("DebugRestorClearFunc www.url : " + www.url);
		Debug.LogWarning ("DebugRestorClearFunc www.error : " + www.error);
		int[] blockPartsColorNumArr = null;
		Color[] colorArr = _nurieColorManager.NurieColorArr;
		if (string.IsNullOrEmpty (www.error)) {
			Debug.LogWarning ("テキストファイルからクリア状態　復元");
			// The text is comma-separated integers; Convert.ToInt32 accepts surrounding whitespace
			// but throws on an empty entry, such as one after a trailing comma. Unlike the server
			// path, the result is not saved to DataManager.
			string[] colorStrArr = www.text.Split (',');
			blockPartsColorNumArr = new int[colorStrArr.Length];
			for (int i = 0; i < colorStrArr.Length; i++) {
				blockPartsColorNumArr [i] = Convert.ToInt32 (colorStrArr [i]);
			}

			BlockPartsClass[] blockPartsClassArr = _blockPartsManager.GetBlockPartsClassArrFunc ();
			for (int i = 0; i < blockPartsColorNumArr.Length; i++) {
				Color tmpBlockPartsColor;
				if (blockPartsColorNumArr [i] == -1) {
					tmpBlockPartsColor = Color.white;
				} else {
					tmpBlockPartsColor = colorArr [blockPartsColorNumArr [i]];
				}

				blockPartsClassArr[i].ColorNum = blockPartsColorNumArr[i];
				blockPartsClassArr [i].Color = tmpBlockPartsColor;
				blockPartsClassArr [i].Image.color = tmpBlockPartsColor;
			}
		}
	}
	/// <summary>
	/// Blocks taps, disables touch input and camera control, hides both button groups and shows the
	/// browse root.
	/// </summary>
	public void SetNurieBrowseModeFunc(){
		IsCanTouchBlockParts = false;
		_touchInputController.enabled = false;
		_mobileTouchCamera.enabled = false;
		_btnColorRootGo.SetActive (false);
		_bottomBtnRootGo.SetActive (false);
		_browseModeRootGo.SetActive (true);
	}
	/// <summary>
	/// シーン破棄前にコルーチンを停止させる
	/// </summary>
	void OnDisable(){
		// Stops coroutines started on this component, including InitFunc; coroutines started
		// through other managers, such as the contact parsing, run on those components.
		StopAllCoroutines ();
	}
}
