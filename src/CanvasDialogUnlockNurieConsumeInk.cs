/*
 * Result dialog shown after a picture is unlocked. Start stores the canvas, hands it and the
 * camera to StatusManager, and wires Close. InitFunc is run by the caller right after
 * instantiation. It rewires Close, makes Play store the asset number and load the game scene,
 * turns on a particle after 0.75 s, and shows the picture's framed sprite once its asset bundle is
 * ready.
 */
using Common.Manager;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CanvasDialogUnlockNurieConsumeInk : DornelorDialog {
    [SerializeField]
    private Camera _camera;

    [SerializeField]
    private GameObject _getParticleGo; // 獲得パーティクル

    [SerializeField]
    private Button _btnClose;   // 閉じるボタン
    [SerializeField]
    private Button _btnPlay;    // プレイするボタン

    [SerializeField]
    private Image _imageNurie;


    private SelectStageManager _selectStageManager;


    private void Start() {
        _canvas = GetComponent<Canvas>();
        StatusManager.Instance.SetCanvasAcceptValFunc(_canvas, _camera);


        // When InitFunc is called right after Instantiate, it runs before Start. Both places clear
        // the listeners before adding one, so Close keeps exactly one handler whichever runs last.
        _btnClose.onClick.RemoveAllListeners();
        _btnClose.onClick.AddListener(() => {
            SoundManager.Instance.PlayClickSeFunc();
            Destroy(gameObject);
        });
    }

    public void InitFunc(int nurieAssetNum) {
        _btnClose.onClick.RemoveAllListeners();
        _btnClose.onClick.AddListener(() => {
            SoundManager.Instance.PlayClickSeFunc();
            Destroy(gameObject);
        });

        _btnPlay.onClick.RemoveAllListeners();
        _btnPlay.onClick.AddListener(() => {
            SoundManager.Instance.PlayClickSeFunc();
            // The asset number comes from the InitFunc argument captured by this handler, so Play
            // works without any field being set.
            StatusManager.SelectNurieAssetNum1St = nurieAssetNum;
            StatusManager.Instance.ChangeSceneFunc(StatusManager.SceneNameEnum.Game);
        });

        StartCoroutine(DelayMethodFunc(0.75f, () => {
            _getParticleGo.SetActive(true);
        }));
        StartCoroutine(SetNurieImageFunc());
    }

    private IEnumerator SetNurieImageFunc() {
        _selectStageManager = FindObjectOfType<SelectStageManager>();

        int selectGalleryTypeNum = StatusManager.Instance.ConvertSelectGalleryTypeToNumFunc();
        int selectNumInGallery = StatusManager.SelectNumInGalleryArr[StatusManager.SelectGalleryTypeName];

        AssetBundle assetBundle = AssetBundleDownloadManager.NurieImageLoadedAssetBundleDataArr[selectGalleryTypeNum][selectNumInGallery][_selectStageManager.UnlockGalleryInContentNum];
        // Waits frame by frame while the bundle slot is still empty; OnDisable ends this wait if
        // the dialog goes inactive.
        while (!assetBundle) {
            yield return null;
            assetBundle = AssetBundleDownloadManager.NurieImageLoadedAssetBundleDataArr[selectGalleryTypeNum][selectNumInGallery][_selectStageManager.UnlockGalleryInContentNum];
        }

        // Example: a QAssetName of "nurie12" gives "textnuriename12"; if that maps to asset number
        // 34, the sprite name is "nurie34_waku".
        string textNurieName = "textnuriename" + StatusManager.SelectTypeGalleryInNurieDataArr[selectNumInGallery][_selectStageManager.UnlockGalleryInContentNum].QAssetName.Replace("nurie", "");
        int qAssetNum = _selectStageManager.GetNurieAssetNumFromQAssetNameFunc(textNurieName);
        string textName = "nurie" + qAssetNum + "_waku";

        if (_imageNurie.sprite != assetBundle.LoadAsset<Sprite>(textName)) {
            _imageNurie.sprite = assetBundle.LoadAsset<Sprite>(textName);
        }
    }
    /// <summary>
    /// Runs the action after waitTime seconds. WaitForSeconds counts scaled time, so with a time
    /// scale of 0 the action never fires.
    /// </summary>
    IEnumerator DelayMethodFunc(float waitTime, Action action) {
        yield return new WaitForSeconds(waitTime);
        action?.Invoke();   // アクション発火   actionがnullじゃなければ実行
    }

    private void OnDisable()
    {
        // Disabling cancels both the pending particle delay and the sprite wait, and nothing here
        // restarts them when the dialog is enabled again.
        StopAllCoroutines();
    }

}
