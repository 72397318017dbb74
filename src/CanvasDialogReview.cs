/*
 * Review-request dialog. Close destroys it. The review button plays the click sound and opens a
 * fixed store page URL, leaving the dialog open.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CanvasDialogReview : DornelorDialog {
    [SerializeField]
    private Button _btnClose;  // 閉じるボタン
    [SerializeField]
    private Button _btnReview; // 応援レビューボタン

    private void Start() {
        // 閉じるボタン
        _btnClose.onClick.AddListener(() => {
            SoundManager.Instance.PlayClickSeFunc();
            Destroy(gameObject);
        });
        // 応援レビューボタン
        _btnReview.onClick.AddListener(() => {
            SoundManager.Instance.PlayClickSeFunc();
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.nuriepuzzle");
        });
    }
}
