/*
 * Swaps the coloring screen between normal play and palette editing, choosing the layout from
 * NurieManager.IsColorEditMode, which the caller flips first. Start hides the edit layout and
 * fetches NurieManager, NurieColorManager and ColorEditModeManager from the same GameObject, so
 * switching relies on those components being present there.
 */
using UnityEngine;
using BitBenderGames;

/// <summary>
/// パターン表示と、塗り絵の編集の切り替え。
/// </summary>
public class NuriePlayModeManager : MonoBehaviour {
	[SerializeField]
	private GameObject _normalModeRootGo;
	[SerializeField]
	private GameObject _colorEditModeRoot;
	[SerializeField]
	private TouchInputController _touchInputController;
	[SerializeField]
	private MobileTouchCamera _mobileTouchCamera;
	[SerializeField]
	private GameObject _btnBackGo;

	private NurieManager _nurieManager;
	private NurieColorManager _nurieColorManager;
	private ColorEditModeManager _colorEditModeManager;

	void Start () {
		_colorEditModeRoot.SetActive (false);

		_nurieManager = GetComponent<NurieManager> ();
		_nurieColorManager = GetComponent<NurieColorManager> ();
		_colorEditModeManager = GetComponent<ColorEditModeManager> ();
	}

	/// <summary>
	/// ぬりえのゲーム終了後の、通常表示と色選択のモードの切り替え。
	/// </summary>
	public void ChangePlayModeFunc(){
		// Edit mode moves the drawing root to (-430, 430) at half scale; normal mode returns it to
		// (1, 1) with the scale NurieManager captured in InitFunc.
		Vector2 colorEditModePosV2 = new Vector2 (-430.0f, 430.0f);
		Vector2 colorEditModeScaleV2 = new Vector2 (0.5f, 0.5f);
		Vector3 defNurieRootGoScaleV3 = _nurieManager.DefNurieRootGoScaleV3;
		Vector2 normalModePosV2 = Vector2.one;
		if (_nurieManager.IsColorEditMode) {
			_nurieManager.IsCountPlayTime = false;
			_btnBackGo.SetActive (false);
			_nurieManager.NurieRootGo.transform.localPosition = colorEditModePosV2;
			_nurieManager.NurieRootGo.transform.localScale = colorEditModeScaleV2;
			_normalModeRootGo.SetActive (false);
			_colorEditModeRoot.SetActive (true);
			// Stopping first keeps an earlier InitFunc run from continuing alongside the restarted
			// one.
			_colorEditModeManager.StopAllCoroutines ();
			_colorEditModeManager.StartCoroutine (_colorEditModeManager.InitFunc ());
			_nurieManager.NurieCamera.transform.localPosition = _nurieManager.DefNurieCameraGoPosV3;
			_nurieManager.NurieCamera.orthographicSize = _nurieManager.DefNurieCameraSize;
		} else {
			_nurieManager.IsCountPlayTime = true;
			_btnBackGo.SetActive (true);
			_nurieManager.NurieRootGo.transform.localPosition = normalModePosV2;
			_nurieManager.NurieRootGo.transform.localScale = defNurieRootGoScaleV3;
			_nurieColorManager.UpdateBtnImageFunc ();
			_normalModeRootGo.SetActive (true);
			_colorEditModeRoot.SetActive (false);
		}

		// Touch input and camera control work only outside edit mode, and the tap-ignore areas are
		// rebuilt after every switch.
		_touchInputController.enabled = !_nurieManager.IsColorEditMode;
		_mobileTouchCamera.enabled = !_nurieManager.IsColorEditMode;
		_nurieManager.SetIgnoreTapRtArrFunc ();
	}
}
