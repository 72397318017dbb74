/*
 * Confirms resetting the current picture. Close only destroys the dialog. Reset re-enables
 * touching block parts, has the scene's NurieManager reset the game, and then destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CanvasDialogResetNurie : DornelorDialog {
    [SerializeField]
    private NurieManager _nurieManager;

    [SerializeField]
    private Button _btnClose;
    [SerializeField]
    private Button _btnReset;


    private void Start() {
        // The lookup at start replaces any serialized reference; if the scene has no NurieManager,
        // the field becomes null.
        _nurieManager = FindObjectOfType<NurieManager>();

        // 閉じるボタン
        _btnClose.onClick.AddListener(() => {
            SoundManager.Instance.PlayClickSeFunc();
            Destroy(gameObject);
        });
        // リセットボタン
        _btnReset.onClick.AddListener(() => {
            SoundManager.Instance.PlayClickSeFunc();
            NurieManager.IsCanTouchBlockParts = true;
            _nurieManager.ResetGameFunc();
            Destroy(gameObject);
        });
    }
}
