/*
 * Prepares and serves the palette for one colouring. InitFunc waits until NurieColorArr has been
 * filled, keeps the untouched palette in DefColorArr, lays saved edit-mode colours over
 * NurieColorArr, applies the saved background choice and wires up the colour buttons. After that,
 * ChangeColorNumFunc and UpdateBtnImageFunc keep the buttons in step with
 * NurieManager.SelectColorNum, which holds the shared selection. InitFunc must be started first,
 * because the other methods use the NurieManager it looks up.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ぬりえの色（パレット）と背景色、通常モードのカラーボタンを管理するクラス。NurieManager と同じオブジェクトに付ける。
/// パレットは SetNurieManager がダウンロードして NurieColorArr に入れる。
/// カラーボタンはシーン上の "btnNurieColor0", "btnNurieColor1", ... （Button と Image を持つ）を InitFunc で探す。
/// ボタンの Image に色を塗り、選択中のボタンだけ子 "imageSelect" を表示する。
/// </summary>
public class NurieColorManager : MonoBehaviour {
	/// <summary>
	/// ぬりえに使う色。パレットが届くまでは空。
	/// </summary>
	public Color[] NurieColorArr = new Color[0];
	/// <summary>
	/// ダウンロードしたままのパレット（編集モードの「元に戻す」用）。
	/// </summary>
	public Color[] DefColorArr = new Color[0];
	/// <summary>
	/// ぬりえの背景色。
	/// </summary>
	public Color NurieBgColor = Color.white;

	/// <summary>
	/// Set on the first step of InitFunc. ChangeColorNumFunc, UpdateBtnImageFunc and SetBgColorFunc
	/// all dereference it.
	/// </summary>
	private NurieManager _nurieManager;
	private Button[] _btnColorArr = new Button[0];

	/// <summary>
	/// パレットが届くのを待ち、保存した編集モードの色を重ね、背景色とカラーボタンを設定する。
	/// </summary>
	public IEnumerator InitFunc(){
		_nurieManager = GetComponent<NurieManager> ();
		// Checks once per frame. If the palette never arrives, InitFunc never finishes and no
		// buttons are wired.
		while (NurieColorArr.Length == 0) {
			yield return null;
		}

		int nurieNum = StatusManager.SelectNurieAssetNum1St;
		// The copy is taken before edit-mode colours are laid over, so DefColorArr keeps the
		// downloaded palette.
		DefColorArr = new Color[NurieColorArr.Length];
		Array.Copy (NurieColorArr, DefColorArr, NurieColorArr.Length);

		// 編集モードで保存した色があれば、その色を使う
		Color[] editColorArr = DataManager.Instance.GetColorByEditModeColorFunc (nurieNum);
		if (editColorArr != null) {
			// Only the overlap is copied. With 8 palette colours and 10 saved ones, the first 8
			// saved colours are used; with 5 saved, colours 5 to 7 keep the downloaded values.
			Array.Copy (editColorArr, NurieColorArr, Math.Min (editColorArr.Length, NurieColorArr.Length));
		}

		SetBgColorFunc (DataManager.Instance.GetNurieBgColorNumFunc (nurieNum));

		_btnColorArr = new Button[0];
		// Buttons are looked up by index from 0, and the search stops at the first missing name.
		// With btnNurieColor0, 1 and 3, only two buttons are used even if the palette is longer.
		for (int i = 0; i < NurieColorArr.Length; i++) {
			GameObject btnGo = GameObject.Find ("btnNurieColor" + i);
			if (btnGo == null) {
				break;
			}
			Button btn = btnGo.GetComponent<Button> ();
			// Copied into a local so that each listener keeps its own index; capturing i would
			// give every listener the loop's final value.
			int colorNum = i;
			btn.onClick.AddListener (() => {
				SoundManager.Instance.PlayClickSeFunc ();
				ChangeColorNumFunc (colorNum);
			});
			Array.Resize (ref _btnColorArr, _btnColorArr.Length + 1);
			_btnColorArr [_btnColorArr.Length - 1] = btn;
		}
		UpdateBtnImageFunc ();
	}

	public Color GetSelectColorFunc(int selectColor){
		// There is no bounds check, so selectColor must be a valid palette index.
		return NurieColorArr [selectColor];
	}

	public Color[] GetNurieColorArrFunc(){
		// Returns the live array, so any change a caller makes to it changes the palette itself.
		return NurieColorArr;
	}

	/// <summary>
	/// 選択色を変更し、ボタンの表示を更新する。
	/// </summary>
	public void ChangeColorNumFunc(int colorNum){
		_nurieManager.SelectColorNum = colorNum;
		UpdateBtnImageFunc ();
	}

	/// <summary>
	/// カラーボタンを今の色で塗り、選択中のボタンに印を付ける。
	/// </summary>
	public void UpdateBtnImageFunc(){
		// Button i always shows palette colour i. The lookup loop never makes more buttons than
		// there are palette colours.
		for (int i = 0; i < _btnColorArr.Length; i++) {
			_btnColorArr [i].GetComponent<Image> ().color = NurieColorArr [i];
			Transform selectTran = _btnColorArr [i].transform.Find ("imageSelect");
			if (selectTran) {
				selectTran.gameObject.SetActive (i == _nurieManager.SelectColorNum);
			}
		}
	}

	/// <summary>
	/// 編集モードで選んだ色をパレットに反映する。
	/// </summary>
	public void SetColorFromColorEditModeFunc(int colorNum, Color color){
		// Only the array changes; the buttons keep their old colour until UpdateBtnImageFunc runs.
		NurieColorArr [colorNum] = color;
	}

	/// <summary>
	/// 背景色を設定する。0 はぬりえの QBgColor1、それ以外は QBgColor2。
	/// </summary>
	public void SetBgColorFunc(int bgColorNum){
		// Any value other than 0, such as 1 or -1, selects QBgColor2.
		NurieBgColor = bgColorNum == 0 ? StatusManager.SelectNurieDataClass.QBgColor1 : StatusManager.SelectNurieDataClass.QBgColor2;
		_nurieManager.ImageNurieBg.color = NurieBgColor;
	}
}
