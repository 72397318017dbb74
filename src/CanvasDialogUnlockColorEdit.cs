/*
 * Offers to unlock color-edit mode for the selected picture by spending ink, or to buy ink. Use
 * spends 1 ink, records the unlock for the selected asset number, refreshes every picture entry's
 * edit button sprite, has the stage manager show the follow-up dialog, and then destroys itself.
 * Purchase opens the item store and leaves this dialog open.
 */
using Common.Manager;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CanvasDialogUnlockColorEdit : DornelorDialog {

    [SerializeField]
    private Button _btnUse;           // 使用するボタン
    [SerializeField]
    private Button _btnClose;         // 閉じるボタン
    [SerializeField]
    private Button _btnPurchase;      // 課金ボタン

    private void Start() {

        // 使用するボタン
        _btnUse.onClick.AddListener(() => {
            SoundManager.Instance.PlayClickSeFunc();

            InkManager inkManager = FindObjectOfType<InkManager>();
            // Ink is spent before the unlock is saved and before the follow-up dialog is
            // requested.
            inkManager.ConsumeInkFunc(1);

            // カラー編集モードを解禁
            DataManager.Instance.SetUnLockColorEditByNurieNumFunc(StatusManager.SelectNurieAssetNum1St, true);

            // ボタンテキスト更新
            SelectNurieClass[] selectNurieClassArr = FindObjectsOfType<SelectNurieClass>();
            // Refreshes every picture entry in the scene so the unlocked picture's edit button
            // sprite changes at once.
            foreach (SelectNurieClass s in selectNurieClassArr) {
                s.UpdateBtnEditColorSpriteFunc();
            }

            // ダイアログ再表示
            SelectStageManager selectStageManager = FindObjectOfType<SelectStageManager>();
            selectStageManager.ShowDialogUnLockColorEditEndFunc();

            Destroy(gameObject);
        });

        // 閉じるボタン
        _btnClose.onClick.AddListener(() => {
            SoundManager.Instance.PlayClickSeFunc();
            Destroy(gameObject);
         });

        // 課金ボタン
        _btnPurchase.onClick.AddListener(() => {
            PurchaseManager purchaseManager = FindObjectOfType<PurchaseManager>();
            purchaseManager.OpenItemstore();
        });
    }
}
