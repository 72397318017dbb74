/*
 * Decides whether the colouring is finished by visiting each block part once. It fails at the
 * first part with no colour (-1), or at the first neighbour that shares that part's colour.
 */
using UnityEngine;

/// <summary>
/// ぬりえの完成を判定するクラス。
/// 全てのブロックパーツが塗られていて、接しているブロックパーツ同士が同じ色でなければ完成。
/// 接触情報は NurieManager.BlockPartsContactInfoArr（行 i がブロック i+1、値は接しているブロック番号、0 は空き）。
/// </summary>
public class NurieClearJudgeManager : MonoBehaviour {
	[SerializeField]
	private NurieManager _nurieManager;
	[SerializeField]
	private BlockPartsManager _blockPartsManager;

	public bool IsJudgeClearFunc(){
		BlockPartsClass[] blockPartsClassArr = _blockPartsManager.GetBlockPartsClassArrFunc ();
		int[][] contactInfoArr = _nurieManager.BlockPartsContactInfoArr;
		// Rows of contactInfoArr are matched to parts by index, so there must be at least as many
		// rows as block parts.
		for (int i = 0; i < blockPartsClassArr.Length; i++) {
			int colorNum = blockPartsClassArr [i].ColorNum;
			if (colorNum == -1) {
				return false;
			}
			for (int j = 0; j < contactInfoArr [i].Length; j++) {
				int contactNum = contactInfoArr [i] [j];
				// For example, a 3 in row 0 means block 1 touches block 3, which is checked
				// through blockPartsClassArr[2]. Each touching pair is tested from both sides,
				// which gives the same result.
				if (contactNum != 0 && blockPartsClassArr [contactNum - 1].ColorNum == colorNum) {
					return false;
				}
			}
		}
		return true;
	}
}
