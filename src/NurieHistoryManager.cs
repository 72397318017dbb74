/*
 * Saves the colour number of every block part for the selected colouring through DataManager.
 * InitFunc caches the parts array once. SetHistoryFunc then copies the ColorNum values into a
 * fresh int array in the same order, so index i stays block part i.
 */
using UnityEngine;

/// <summary>
/// ぬりえの各ブロックパーツの色番号（-1 は未着色）を DataManager に保存するクラス。
/// </summary>
public class NurieHistoryManager : MonoBehaviour {
	[SerializeField]
	private BlockPartsManager _blockPartsManager;

	/// <summary>
	/// Filled by InitFunc; SetHistoryFunc throws if it is called before then.
	/// </summary>
	private BlockPartsClass[] _blockPartsClassArr;

	/// <summary>
	/// ブロックパーツが揃った後（BlockPartsManager.InitFunc の後）に呼ぶ。
	/// </summary>
	public void InitFunc(){
		_blockPartsClassArr = _blockPartsManager.GetBlockPartsClassArrFunc ();
	}

	/// <summary>
	/// 今の各ブロックパーツの色番号を保存する。
	/// </summary>
	public void SetHistoryFunc(){
		int[] colorNumArr = new int[_blockPartsClassArr.Length];
		for (int i = 0; i < _blockPartsClassArr.Length; i++) {
			colorNumArr [i] = _blockPartsClassArr [i].ColorNum;
		}
		DataManager.Instance.SetBlockPartsColorNumArr (StatusManager.SelectNurieAssetNum1St, colorNumArr);
	}

	/// <summary>
	/// ぬりえのリセット後の状態を保存する。
	/// </summary>
	public void ResetGameFunc(){
		// Saves whatever ColorNum values the parts hold at the moment of the call, so it must run
		// after the parts themselves have been reset.
		SetHistoryFunc ();
	}
}
