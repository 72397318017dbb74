/*
 * Announcement dialog that binds its canvas to "Main Camera". On close it is only deactivated, not
 * destroyed, so it can be shown again without a new instance.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CanvasDialogUnlcokColorEditAnnounce : DornelorDialog {

    [SerializeField]
    private Button _btnClose;       // 閉じるボタン

    private void Start() {
        Canvas canvas = this.GetComponent<Canvas>();
        canvas.worldCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        /* ボタン */
        // 閉じるボタン
        _btnClose.onClick.AddListener(() => {
            SoundManager.Instance.PlayClickSeFunc();
            this.gameObject.SetActive(false);
        });
    }
}
