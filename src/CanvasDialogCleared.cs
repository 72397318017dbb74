using UnityEngine;
using UnityEngine.UI;
using System;
using BitBenderGames;

/// <summary>
/// Shows the stage-clear dialog. Start locates NurieManager, turns off MobileTouchCamera so the
/// view can't move behind the dialog, and shows the saved best time. Close and Browse both turn the
/// camera back on, switch NurieManager to browse mode and destroy the dialog. Reset asks
/// NurieManager to restart the game and then destroys the dialog.
/// </summary>
public class CanvasDialogCleared : DornelorDialog
{

    [SerializeField]
    private NurieManager _nurieManager;
    [SerializeField]
    private Button _btnClose;
    [SerializeField]
    private Button _btnBrowse;
    [SerializeField]
    private Button _btnReset;
    [SerializeField]
    private Text _textBestTime;


    private void OnEnable()
    {
        EnableAnimationFunc();
    }

    private void Start()
    {
        // The manager is looked up by object name, which replaces any value assigned in the
        // inspector.
        _nurieManager = GameObject.Find("NurieManager").GetComponent<NurieManager>();

        // カメラ移動の方が勝手にはしらないように停止
        var mobileTouchCamera = FindObjectOfType<MobileTouchCamera>();
        mobileTouchCamera.enabled = false;

        // ベストタイム
        float bestTime = DataManager.Instance.GetStageClearBestTimeFunc(StatusManager.SelectNurieAssetNum1St);
        // A best time of zero or less means no time has been recorded, so a placeholder is shown.
        if (bestTime <= 0)
        {
            _textBestTime.text = "--:--:--";
        }
        else
        {
            // Fractions are dropped by the int cast. For example, 3725.8 becomes 3725 seconds,
            // which is shown as "01:02:05".
            _textBestTime.text = TimeSpan.FromSeconds((int)bestTime).ToString();
        }

        // The captured mobileTouchCamera is the one disabled above, so this handler turns back on
        // the same instance.
        _btnClose.onClick.AddListener(() =>
        {
            SoundManager.Instance.PlayClickSeFunc();

            //cameraをoffにしたので、カメラ移動有効に
            mobileTouchCamera.enabled = true;

            //ぬりえモードを立ち絵に
            _nurieManager.SetNurieBrowseModeFunc();

            GameObject.Find("SoundManager").GetComponent<SoundManager>().PlayClickSeFunc();
            Destroy(this.gameObject) ;
        });

        _btnBrowse.onClick.AddListener(() =>
        {
            SoundManager.Instance.PlayClickSeFunc();

            //cameraをoffにしたので、カメラ移動有効に
            mobileTouchCamera.enabled = true;

            //ぬりえモードを立ち絵に
            _nurieManager.SetNurieBrowseModeFunc();

            GameObject.Find("SoundManager").GetComponent<SoundManager>().PlayClickSeFunc();
            Destroy(this.gameObject);
        });


        _btnReset.onClick.AddListener(() =>
        {
            Debug.Log("BtnNurieReset");
            SoundManager.Instance.PlayClickSeFunc();

            _nurieManager.ResetGameFunc();

            GameObject.Find("SoundManager").GetComponent<SoundManager>().PlayClickSeFunc();
            Destroy(this.gameObject);
        });
    }
}
