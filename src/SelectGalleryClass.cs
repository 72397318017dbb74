/*
 * Sets up one gallery selection button once shared data and its asset bundle are ready. It waits
 * for StatusManager to finish init, maps the display-order index to a gallery number and a bundle
 * slot, and waits for that bundle. It then sets the button image, label and click action.
 * MyGalleryNum is public so other objects can find this button by gallery number.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelectGalleryClass : MonoBehaviour
{

    public int MyGalleryNum;

    public Button BtnSelectGallery;

    [SerializeField]
    private SelectStageManager _selectStageManager;

    [SerializeField]
    private Image _imageSelectGallery;

    [SerializeField]
    private Text _textGaleyName;

    // Start is called before the first frame update
    void Start()
    {

    }


    /// <summary>
    /// 各ボタンの初期化
    /// </summary>
    /// <param name="galleryArrNum"></param>
    /// <returns></returns>
    public IEnumerator InitFunc(int galleryArrNum)
    {

        Debug.LogWarning("SelectGalleryClass galleryArrNum : " + galleryArrNum);
        // Polls once per frame; nothing below runs until StatusManager.IsInit is true.
        while (StatusManager.IsInit != true)
        {
            yield return null;
        }

        string localizationStr = StatusManager.Instance.GetLocalizeNameFunc();
        // 呼ばれるGalleryNumを取得する
        MyGalleryNum = StatusManager.Instance.ConvertGalleryIdToGalleryNumFunc(StatusManager.SelectReOrderGalleryDataArr[(galleryArrNum)].GId);
        // galleryArrNum is the display order, while tmpGalleryArrNum is the slot in the downloaded
        // bundle array for the same GId.
        int tmpGalleryArrNum = StatusManager.Instance.ConvertGalleryIdToGalleryArrNumFunc(StatusManager.SelectReOrderGalleryDataArr[(galleryArrNum)].GId);
        Debug.LogWarning("MyGalleryNum : " + MyGalleryNum);
        Debug.LogWarning("tmpGalleryArrNum : " + tmpGalleryArrNum);

        // AssetBundleDownloadManager.GalleryBtnLoadedAssetBundleData配列にAssetBundleがダウンロードされるのを待つ
        AssetBundle myAssetBundle = AssetBundleDownloadManager.GalleryBtnLoadedAssetBundleData[tmpGalleryArrNum];
        // Polls the slot each frame until the download manager fills it.
        while (myAssetBundle == null)
        {
            yield return null;
            myAssetBundle = AssetBundleDownloadManager.GalleryBtnLoadedAssetBundleData[tmpGalleryArrNum];
        }

        // Galleryの画像をセットする
        string tmpSpType = "btnGallery" + StatusManager.Instance.ConvertGalleryTypeToLowerStr(StatusManager.SelectGalleryTypeName);
        // With MyGalleryNum 2 and localization jp, the name ends in 2_jp.
        string spName = tmpSpType + MyGalleryNum + "_" + localizationStr;
        Debug.Log("SelectGalleryClass spName : " + spName);
        _imageSelectGallery.sprite = myAssetBundle.LoadAsset<Sprite>(spName);
        _imageSelectGallery.SetNativeSize();
        BtnSelectGallery.onClick.RemoveAllListeners();
        BtnSelectGallery.onClick.AddListener(() =>
        {
            // 遷移音を発生させる
            SoundManager.Instance.PlayClickSeFunc();
            // The coroutine runs on the stage manager, so disabling this button does not stop it;
            // the lambda keeps the display index.
            _selectStageManager.StartCoroutine(_selectStageManager.ChangeGalleryFunc(galleryArrNum, true));
        });

        string galleryName = StatusManager.SelectReOrderGalleryDataArr[(galleryArrNum)].GNameJp;
        _textGaleyName.text = galleryName;

        // Runs last, after the image size and the text are final.
        _selectStageManager.UpdateSelectBtnGalleryPosFunc();

    }


    private void OnDisable()
    {
        StopAllCoroutines();
    }


}
