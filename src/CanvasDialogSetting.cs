/*
 * Settings dialog that shows the inquiry key from AppC and closes by destroying itself.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CanvasDialogSetting : DornelorDialog {
    [SerializeField]
    private Camera _camera;
    
    [SerializeField]
    private Button _btnClose;       // 閉じるボタン
    [SerializeField]
    private Text _textInquirkey;    // お問い合わせキー

    private void Start() {
        // カメラセット
        if (StatusManager.Instance.NowSceneStr == StatusManager.SceneNameEnum.SelectStage) {
            // In the stage-select scene, the dialog's camera gets depth 2000 so it renders after
            // cameras with lower depth and stays on top.
            _camera.depth = 2000f;
        }

        // 閉じるボタン
        _btnClose.onClick.AddListener(() => {
            SoundManager.Instance.PlayClickSeFunc();
            Destroy(gameObject);
        });
        // お問い合わせキー
        _textInquirkey.text = "お問い合わせID : " + AppC.GetInquiryKey();
    }

}
