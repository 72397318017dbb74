/*
 * Follow-up dialog after a color-edit unlock. It offers to restart the selected picture from the
 * beginning or to close.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CanvasDialogUnLockColorEditEnd : DornelorDialog {

    [SerializeField]
    private Button _btnResetStart;    // 最初からはじめるボタン
    [SerializeField]
    private Button _btnClose;         // 閉じるボタン

    private void Start() {
        // 選択した塗り絵の最初からボタン
        _btnResetStart.onClick.AddListener(() => {
            SoundManager.Instance.PlayClickSeFunc();
            // The restart flag, the cleared clear flag and the last-played record are all written
            // before the scene change, so the game scene can read them on load.
            StatusManager.IsGameResetStart = true;
            // The selected index within the current gallery type, which is stored with the gallery
            // type name as the last-played picture.
            int galleryNum = StatusManager.SelectNumInGalleryArr[StatusManager.SelectGalleryTypeName];

            // クリアフラグリセット
            DataManager.Instance.SetIsStageClearFunc(StatusManager.SelectNurieAssetNum1St, false);
            // ラスト遊んだ塗り絵リセット
            DataManager.Instance.SetLastPlayNurieNumFunc(StatusManager.SelectNurieAssetNum1St, galleryNum, StatusManager.SelectGalleryTypeName);

            // ゲームシーンに移動
            StatusManager.Instance.ChangeSceneFunc(StatusManager.SceneNameEnum.Game);
            GameObject.Find("SoundManager").GetComponent<SoundManager>().PlayClickSeFunc();
        });

        // 閉じるボタン
        _btnClose.onClick.AddListener(() => {
            SoundManager.Instance.PlayClickSeFunc();
            Destroy(gameObject);
        });
    }
}
