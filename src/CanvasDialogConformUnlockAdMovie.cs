/*
 * Asks whether to unlock one coloring picture by watching an ad. The caller runs InitFunc right
 * after instantiation: it stores the picture's asset number and an object to hide, wires both
 * buttons, and starts a coroutine that shows the picture's framed sprite once its asset bundle is
 * loaded. Yes requests the ad and closes this dialog at once. When the ad completes, its callback
 * records the unlock locally and on the server, opens the ink-consume result dialog for the same
 * asset number, and refreshes every picture entry's edit button.
 */
using BestHTTP;
using Common.Manager;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CanvasDialogConformUnlockAdMovie : DornelorDialog {
    [SerializeField]
    private Button _btnYes;
    [SerializeField]
    private Button _btnClose;
    [SerializeField]
    private GameObject _targetDestroyGo;
    [SerializeField]
    private Image _imageNurie;


    private int _nurieAssetNum;

    private SelectStageManager _selectStageManager;



    private void Start() {
    }

    /// <summary>
    /// Listeners are added without clearing old ones, so call this once per dialog; a second call
    /// would register each handler twice.
    /// </summary>
    public void InitFunc(int nurieAssetNum, GameObject go) {
        _nurieAssetNum = nurieAssetNum;
        _targetDestroyGo = go;

        _btnYes.onClick.AddListener(() => {
            Debug.Log("_nurieAssetNum : " + _nurieAssetNum);
            AdMovieManager.Instance.ShowAdMovieFunc(AdMovieManager.AdMovieType.UnlockQ, 0, () => {
                DataManager.Instance.SetUnlockNurieNumFunc(_nurieAssetNum, true);
                // The server save runs as a coroutine on the NCMB manager, not on this dialog, so
                // it keeps running after this dialog is gone.
                DornelorNCMBManager.Instance.StartCoroutine(DornelorNCMBManager.Instance.SaveIsUnlockNurieToServerFunc(_nurieAssetNum, true));

                GameObject dialogUnlockNurieConsumeInk = Instantiate(Resources.Load<GameObject>("Prefabs/Dialog/CanvasDialogUnlockNurieConsumeInk"));
                // Instantiate adds a "(Clone)" suffix to the copy's name, so the plain prefab name
                // is set back.
                dialogUnlockNurieConsumeInk.name = "CanvasDialogUnlockNurieConsumeInk";
                dialogUnlockNurieConsumeInk.SetActive(true);
                dialogUnlockNurieConsumeInk.GetComponent<CanvasDialogUnlockNurieConsumeInk>().InitFunc(_nurieAssetNum);

                // Refreshes every picture entry in the scene so the newly unlocked picture's edit
                // button state is current.
                SelectNurieClass[] selectNurieClassArr = FindObjectsOfType<SelectNurieClass>();
                foreach (SelectNurieClass s in selectNurieClassArr) {
                    s.UpdateBtnEditColorActiveFunc();
                }
                
            });

            // This dialog is destroyed and the caller's object hidden as soon as the ad is
            // requested, before the callback runs, so the callback must not touch this dialog's
            // fields; it only reads the captured asset number.
            if (_targetDestroyGo) {
                _targetDestroyGo.SetActive(false);
            }
            Destroy(gameObject);
        });

        _btnClose.onClick.AddListener(() => {
            SoundManager.Instance.PlayClickSeFunc();
            Destroy(gameObject);
        });

        StartCoroutine(SetNurieImageFunc());
    }

    /// <summary>
    /// Polls once per frame until the bundle slot for (gallery type number, number in gallery,
    /// unlock content number) is filled, and keeps waiting for as long as the dialog exists.
    /// </summary>
    private IEnumerator SetNurieImageFunc() {
        _selectStageManager = FindObjectOfType<SelectStageManager>();

        int selectGalleryTypeNum = StatusManager.Instance.ConvertSelectGalleryTypeToNumFunc();
        int selectNumInGallery = StatusManager.SelectNumInGalleryArr[StatusManager.SelectGalleryTypeName];

        AssetBundle assetBundle = AssetBundleDownloadManager.NurieImageLoadedAssetBundleDataArr[selectGalleryTypeNum][selectNumInGallery][_selectStageManager.UnlockGalleryInContentNum];
        while (!assetBundle) {
            yield return null;
            assetBundle = AssetBundleDownloadManager.NurieImageLoadedAssetBundleDataArr[selectGalleryTypeNum][selectNumInGallery][_selectStageManager.UnlockGalleryInContentNum];
        }

        // Example: a QAssetName of "nurie12" gives "textnuriename12"; if the stage manager maps
        // that to 34, the sprite looked up is "nurie34_waku".
        string textNurieName = "textnuriename" + StatusManager.SelectTypeGalleryInNurieDataArr[selectNumInGallery][_selectStageManager.UnlockGalleryInContentNum].QAssetName.Replace("nurie", "");
        int qAssetNum = _selectStageManager.GetNurieAssetNumFromQAssetNameFunc(textNurieName);
        string textName = "nurie" + qAssetNum + "_waku";

        // The sprite is assigned only when the loaded sprite differs from the current one.
        if (_imageNurie.sprite != assetBundle.LoadAsset<Sprite>(textName)) {
            _imageNurie.sprite = assetBundle.LoadAsset<Sprite>(textName);
        }
    }

    private void GotoGameSceneFunc() {
        SoundManager.Instance.PlayClickSeFunc();
        GameObject.Find("SelectStageManager").GetComponent<SelectStageManager>().ShowNowLoadingFunc();
        StatusManager.SelectNurieAssetNum1St = _nurieAssetNum;
        Debug.Log("GotoGameSceneFunc : " + StatusManager.SelectNurieAssetNum1St);
        StatusManager.Instance.ChangeSceneFunc(StatusManager.SceneNameEnum.Game);
    }
}
