/*
 * Out-of-ink dialog offering either to close or to open the item store.
 */
using Common.Manager;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CanvasDialogShortageInkNum : DornelorDialog {
    [SerializeField]
    private Button _btnClose;           // 閉じるボタン
    [SerializeField]
    private Button _btnPurcaseInk;     // インク補充ボタン
    private void Start() {
        // 閉じるボタン
        _btnClose.onClick.AddListener(() => {
            SoundManager.Instance.PlayClickSeFunc();
            Destroy(gameObject);
        });
        // インク補充ボタン
        _btnPurcaseInk.onClick.AddListener(() => {
            PurchaseManager purchaseManager = FindObjectOfType<PurchaseManager>();
            // If the scene has no PurchaseManager, the click does nothing. The dialog stays open
            // in either case.
            if (purchaseManager) {
                purchaseManager.OpenItemstore();
            }
        });
    }
}
