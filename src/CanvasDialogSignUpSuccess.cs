/*
 * Wires the close button to play the click sound and destroy this dialog's game object.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 新規登録成功ダイアログ
/// </summary>
public class CanvasDialogSignUpSuccess : DornelorDialog {
	[SerializeField]
	private Button _btnClose;
	void Start () {
		_btnClose.onClick.AddListener (() => {
			SoundManager.Instance.PlayClickSeFunc();
			Destroy (gameObject);
		});
	}
}
