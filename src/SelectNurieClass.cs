/*
 * Shows one nurie cell of the stage list: its picture, name image, background, play and clear
 * marks, and the buttons to play, to unlock the color edit, or to unlock the nurie by ad or ink.
 * InitFunc resets the buttons, waits for StatusManager, then runs SetStageImageFunc and
 * SetNurieNameImageFunc in turn. Each of those waits for its asset bundle slot and sets
 * _nurieAssetNum, which the later checks, the dialogs and the scene hand-off all use. Public
 * Update methods let other code refresh the color edit button after an unlock.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class SelectNurieClass : MonoBehaviour
{

    [SerializeField]
    private SelectStageManager _selectStageManager;


    /// <summary>
    /// Serialized, but replaced from the nurie data's asset name while InitFunc runs.
    /// </summary>
    [SerializeField]
    private int _nurieAssetNum;


    [SerializeField]
    private Image _imageNurie;

    [SerializeField]
    private Image _imageNurieName;

    [SerializeField]
    private Button _btnNurieImage;

    [SerializeField]
    private Button _btnNurieName;

    [SerializeField]
    private Button _btnColorEdit;

    [SerializeField]
    private Button _btnUnlockNurieAdMovie;

    [SerializeField]
    private Button _btnUnlockNurieInk;

    [SerializeField]
    private Image _imageNurieBg;
    /// <summary>
    /// Normal and clear backgrounds, taken from SelectStageBgManager for the current gallery type.
    /// </summary>
    private Sprite _spNormalBg;
    private Sprite _spClearBg;


    [SerializeField]
    private Sprite _spBtnColorEdit_on;
    [SerializeField]
    private Sprite _spBtnColorEdit_off;

    [SerializeField]
    private GameObject _btnRecoveryClearGo;

    [SerializeField]
    private GameObject _imagePlaying;
    [SerializeField]
    private GameObject _imagePen;
    [SerializeField]
    private Text _textBestTime;

    private StatusManager.NurieDataClass _nurieDataClass;
    /// <summary>
    /// Index of this cell within the selected gallery's nurie list.
    /// </summary>
    private int _contentNum;

    private SelectStageBgManager _selectStageBgManager;
    // Start is called before the first frame update
    void Start()
    {
        _selectStageBgManager = FindObjectOfType<SelectStageBgManager>();

        // 普通なら
        _spNormalBg = _selectStageBgManager.SpNurieBgNormal;
        _spClearBg = _selectStageBgManager.SpNurieClearBgNormal;

        // Premium galleries swap in the premium pair; the clear sprite replaces the normal one
        // only when DataManager reports the stage cleared.
        if (StatusManager.SelectGalleryTypeName  == StatusManager.GalleryNameEnum.Premium)
        {
            _spNormalBg = _selectStageBgManager.SpNurieBgPremium;
            _spClearBg = _selectStageBgManager.SpNurieClearBgPremium;
        }

        _imageNurieBg.sprite = _spNormalBg;
        _imageNurieBg.SetNativeSize();

        if (DataManager.Instance.GetIsStageClearFunc(_nurieAssetNum))
        {
            _imageNurieBg.sprite = _spClearBg;
            _imageNurieBg.SetNativeSize();
            _imagePlaying.gameObject.SetActive(false);
        }

    }


    public IEnumerator InitFunc(int contentNum)
    {

        // Looked up again here because InitFunc may start before Start has run.
        _selectStageBgManager = FindObjectOfType<SelectStageBgManager>();

        // Kept transparent until SetNurieNameImageFunc loads the name sprite and sets it white.
        _imageNurieName.color = new Color(0, 0, 0, 0);

        // 初期化
        _btnColorEdit.gameObject.SetActive(true);

        // The unlock buttons start hidden with no listeners, so a reused cell drops the previous
        // nurie's handlers; SetStageImageFunc shows one only for a locked nurie.
        _btnUnlockNurieAdMovie.onClick.RemoveAllListeners();
        _btnUnlockNurieAdMovie.gameObject.SetActive(false);

        _btnUnlockNurieInk.onClick.RemoveAllListeners();
        _btnUnlockNurieInk.gameObject.SetActive(false);

        while (!StatusManager.IsInit)
        {
            yield return null;
        }

        // Stored before the image coroutines, which index the bundle and data arrays with it.
        _contentNum = contentNum;

        _textBestTime.gameObject.SetActive(false);

        _btnColorEdit.gameObject.SetActive(true);

        // This must finish first, because it sets _nurieAssetNum, which the unlock checks below
        // read.
        yield return StartCoroutine(SetStageImageFunc());
        _imageNurie.color = Color.white;

        // The QId must be id followed by an integer, so id12 gives 12; anything else makes
        // Convert.ToInt32 throw.
        int selectNumInGallery = StatusManager.SelectNumInGalleryArr[StatusManager.SelectGalleryTypeName];
        // 塗り絵番号を数値のみにする
        int nurieNum = Convert.ToInt32(StatusManager.SelectTypeGalleryInNurieDataArr[selectNumInGallery][_contentNum].QId.Replace("id", ""));

        //  ボタン押下でカラーエディットをスキップ
        // ボタンはまず有効状態にリセット
        _btnColorEdit.enabled = true;

        _btnColorEdit.onClick.RemoveAllListeners();
        // An already unlocked color edit keeps the button visible but disabled with no listener;
        // otherwise a click opens the unlock flow.
        if (DataManager.Instance.GetUnLockColorEditByNurieNumFunc(_nurieAssetNum))
        {
            _btnColorEdit.enabled = false;
        }
        else
        {
            _btnColorEdit.onClick.AddListener(OnClickBtnColorEditFunc);
        }

        // さらにプレミアム塗り絵の場合
        if (StatusManager.SelectGalleryTypeName == StatusManager.GalleryNameEnum.Premium)
        {
            bool isUnlockNurie = DataManager.Instance.GetUnlockNurieNumFunc(this._nurieAssetNum);
            Debug.Log("isUnlockNurie : " + isUnlockNurie);
            // A premium nurie that is still locked hides the color edit button completely.
            if (isUnlockNurie == false)
            {
                _btnColorEdit.gameObject.SetActive(false);
            }
        }

        Image _imageBtnEditColor = _btnColorEdit.GetComponent<Image>();
        _imageBtnEditColor.sprite = _spBtnColorEdit_off;

        // The on sprite is chosen by the number parsed from QId, not by _nurieAssetNum.
        if (DataManager.Instance.GetUnLockColorEditByNurieNumFunc(nurieNum))
        {
            _imageBtnEditColor.sprite = _spBtnColorEdit_on;
        }


        // Re-picks the background pair by gallery type, as Start does.
        _spNormalBg = _selectStageBgManager.SpNurieBgNormal;
        _spClearBg = _selectStageBgManager.SpNurieClearBgNormal;

        if (StatusManager.SelectGalleryTypeName == StatusManager.GalleryNameEnum.Premium)
        {
            _spNormalBg = _selectStageBgManager.SpNurieBgPremium;
            _spClearBg = _selectStageBgManager.SpNurieClearBgPremium;
        }

        // Waits for the name bundle and may set _nurieAssetNum again.
        yield return StartCoroutine(SetNurieNameImageFunc());

        _btnNurieImage.onClick.RemoveAllListeners();
        // The picture and the name both start the game.
        _btnNurieImage.onClick.AddListener(() =>
        {
            GotoGameSceneFunc();
        });

        _btnNurieName.onClick.RemoveAllListeners();
        _btnNurieName.onClick.AddListener(() =>
        {
            GotoGameSceneFunc();
        });

        // The same GameObject must carry a SelectPremiumNurieClass; it is refreshed after all
        // button states are set.
        this.GetComponent<SelectPremiumNurieClass>().UpdatePanelFunc();
    }

    private void GotoGameSceneFunc()
    {
        // 遷移音を発生させる
        SoundManager.Instance.PlayClickSeFunc();
        // ロード画面を表示
        _selectStageManager.ShowNowLoadingFunc();

        // 次のシーンで塗り絵がロードできるように、1st用のかたぬきファイルを取得
        StatusManager.SelectNurieAssetNum1St = _nurieAssetNum;
        Debug.Log("GotoGameSceneFunc : " + StatusManager.SelectNurieAssetNum1St);

        // The asset number is already stored, so the scene change happens last.
        StatusManager.Instance.ChangeSceneFunc(StatusManager.SceneNameEnum.Game);
    }

    /// <summary>
    /// ボタン押下でカラーエディットダイアログ
    /// </summary>
    private void OnClickBtnColorEditFunc()
    {
        // 効果音を鳴らす
        SoundManager.Instance.PlayClickSeFunc();

        // A locked premium nurie ignores the click after the sound plays.
        if (StatusManager.SelectGalleryTypeName == StatusManager.GalleryNameEnum.Premium)
        {
            bool isUnlockNurie = DataManager.Instance.GetUnlockNurieNumFunc(this._nurieAssetNum);
            Debug.Log("isUnlockNurie : " + isUnlockNurie);
            if (isUnlockNurie == false)
            {
                return;
            }
        }

        // 次のシーンに渡すために一時保存
        StatusManager.SelectNurieAssetNum1St = _nurieAssetNum;

        // An InkManager must exist in the scene; any ink above zero opens the unlock dialog, while
        // zero or less opens the shortage dialog.
        if (FindObjectOfType<InkManager>().GetInkNumFunc() > 0)
        {
            _selectStageManager.ShowDialogUnLockColorEditFunc();
        }
        else
        {
            Debug.Log("ink shortage");
            _selectStageManager.ShowDialogShortageInkFunc();
        }
    }



    /// <summary>
    /// 塗り絵の画像をセットする処理
    /// </summary>
    /// <returns></returns>
    private IEnumerator SetStageImageFunc()
    {
        // 遷移元のギャラリー画面をセット
        int selectNumInGallery = StatusManager.SelectNumInGalleryArr[StatusManager.SelectGalleryTypeName];
        int selectGalleryTypeNum = StatusManager.Instance.ConvertSelectGalleryTypeToNumFunc();
        Debug.Log("selectNumInGallery : " + selectNumInGallery);
        Debug.Log("selectGalleryTypeNum : " + selectGalleryTypeNum);
        Debug.Log("_contentNum : " + _contentNum);


        Debug.Log("AssetBundleDownloadManager.NurieImageLoadedAssetBundleDataArr[selectGalleryTypeNum].Length : " 
            + AssetBundleDownloadManager.NurieImageLoadedAssetBundleDataArr[selectGalleryTypeNum].Length);

        // The bundle array is indexed by gallery type, gallery and content index; the loop polls
        // each frame until that slot is filled.
        AssetBundle myAssetBundle = AssetBundleDownloadManager.NurieImageLoadedAssetBundleDataArr[selectGalleryTypeNum][selectNumInGallery][_contentNum];
        while (myAssetBundle == null)
        {
            yield return null;
            myAssetBundle = AssetBundleDownloadManager.NurieImageLoadedAssetBundleDataArr[selectGalleryTypeNum][selectNumInGallery][_contentNum];
        }

        string imageAssetName = StatusManager.SelectTypeGalleryInNurieDataArr[selectNumInGallery][_contentNum].QAssetName;
        // From here on, the cell's _nurieAssetNum comes from the asset name, and everything after
        // this line uses that number.
        _nurieAssetNum = this._selectStageManager.GetNurieAssetNumFromQAssetNameFunc(imageAssetName);

        //------------------------------------------------------------------------
        // サーバ版
        //------------------------------------------------------------------------

        int nurieQPrice = StatusManager.SelectTypeGalleryInNurieDataArr[selectNumInGallery][_contentNum].QPrice;

        // -1の場合は動画
        if (nurieQPrice == -1)
        {
            // 動画ボタン
            // 広告見て開放ボタン
            // 塗り絵が開放されていなければ
            if (DataManager.Instance.GetUnlockNurieNumFunc(_nurieAssetNum) == false)
            {
                // 動画ボタン表示
                _btnColorEdit.gameObject.SetActive(false);
                // The ad button replaces the color edit button for a locked nurie.
                _btnUnlockNurieAdMovie.gameObject.SetActive(true);
                _btnUnlockNurieAdMovie.onClick.RemoveAllListeners();
                _btnUnlockNurieAdMovie.onClick.AddListener(() =>
                {
                    // The manager is told which cell was clicked before the dialog opens.
                    this._selectStageManager.UnlockGalleryInContentNum = this._contentNum;

                    // 効果音を鳴らす
                    SoundManager.Instance.PlayClickSeFunc();

                    GameObject clone = Instantiate(Resources.Load<GameObject>(
                        "Prefabs/Dialog/CanvasDialogConformUnlockAdMovie"));
                    clone.name = "CanvasDialogConformUnlockAdMovie";
                    clone.SetActive(true);
                    // The dialog receives the asset number and the unlock button's GameObject.
                    clone.GetComponent<CanvasDialogConformUnlockAdMovie>().InitFunc(_nurieAssetNum, _btnUnlockNurieAdMovie.gameObject);

                });

            }
        }
        else if (nurieQPrice > 0 )
        {
            // A positive price unlocks with ink, and a price of 0 or any negative other than -1
            // shows no unlock button. With price 5, the label reads x5.
            if(DataManager.Instance.GetUnlockNurieNumFunc(_nurieAssetNum) == false)
            {
                _btnColorEdit.gameObject.SetActive(false);
                _btnUnlockNurieInk.gameObject.SetActive(true);
                _btnUnlockNurieInk.transform.Find("text").GetComponent<Text>().text = "x" + nurieQPrice.ToString();
                _btnUnlockNurieInk.onClick.RemoveAllListeners();
                _btnUnlockNurieInk.onClick.AddListener(() =>
                {
                    SoundManager.Instance.PlayClickSeFunc();

                    this._selectStageManager.UnlockGalleryInContentNum = this._contentNum;

                    // With price 5, a total of 5 or more ink opens the confirm dialog, and 4 or
                    // less opens the shortage dialog.
                    if (DataManager.Instance.GetTotalInkNumFunc() >= nurieQPrice)
                    {
                        GameObject clone = Instantiate(Resources.Load<GameObject>(
                            "Prefabs/Dialog/CanvasDialogConformUnlockInk"));
                        clone.name = "CanvasDialogConformUnlcokInk";
                        clone.SetActive(true);
                        clone.GetComponent<CanvasDialogConformUnlcokInk>().InitFunc(_nurieAssetNum, nurieQPrice, _btnUnlockNurieInk.gameObject);
                    }
                    else
                    {
                        GameObject clone = Instantiate(Resources.Load<GameObject>(
                            "Prefabs/Dialog/CanvasDialogShortageInkNum"));
                        clone.name = "CanvasDialogShortageInkNum";
                        clone.SetActive(true);
                    }



                });
            }
        }


        //------------------------------------------------------------------------
        // 切り抜きイメージに画像をセットする
        string spName = "nurie" + _nurieAssetNum + "_waku";
        // Assigns only when the bundle sprite differs from the current one.
        if (_imageNurie.sprite != myAssetBundle.LoadAsset<Sprite>(spName))
        {
            _imageNurie.sprite = myAssetBundle.LoadAsset<Sprite>(spName);
        }
        // 一旦両方とも非アクティブに
        _imagePen.gameObject.SetActive(false);
        // The pen and playing marks start hidden and are shown together only for Playing status; a
        // cleared stage then hides the playing mark again, leaving the pen.
        _imagePlaying.gameObject.SetActive(false);




        //------------------------------------------------------------------------
        // 背景のアートボード関係処理
        //------------------------------------------------------------------------
        // 「プレイ中」のデータがあれば、「色鉛筆」CGとアートボードの「プレイ中」背景を表示する
        if (DataManager.Instance.GetNuriePlayingStatusFunc(_nurieAssetNum) == DataManager.NuriePlayingStatus.Playing)
        {
            _imagePen.gameObject.SetActive(true);
            _imagePlaying.gameObject.SetActive(true);
        }

        // The background is reset to normal each time, so a cell reused for an uncleared nurie
        // drops the clear sprite.
        _imageNurieBg.sprite = _spNormalBg;
        _imageNurieBg.SetNativeSize();

        // 塗り絵完了ステータスがtrueなら
        if (DataManager.Instance.GetIsStageClearFunc(_nurieAssetNum))
        {
            // プレイ中のアイコンも非アクティブにする
            _imageNurieBg.sprite = _spClearBg;
            _imageNurieBg.SetNativeSize();
            _imagePlaying.gameObject.SetActive(false);
        }


        string saveImageName = "nurieClearImg" + _nurieAssetNum + ".png";
        // For asset number 7, this gives nurieClearImg7.png under persistentDataPath.
        saveImageName = Application.persistentDataPath + "/" + saveImageName;

        // The recovery button stays hidden unless the stage is cleared and its saved image is
        // missing; an uncleared stage changes nothing here.
        _btnRecoveryClearGo.SetActive(false);

        // persistentDataに、クリアした時のスクリーンショット画像が存在していたら
        if (DataManager.Instance.GetIsStageClearFunc(_nurieAssetNum) && File.Exists(saveImageName))
        {
            WWW file = new WWW("file://" + saveImageName);
            // ロードできるまで待機
            yield return file;

            // Each read of file.texture makes a new texture, so it is read once.
            Texture2D tex = file.texture;
            // The saved image replaces the _waku sprite set above, with its pivot at the
            // bottom-left corner.
            Sprite mySp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
            _imageNurie.sprite = mySp;

            // リソースの開放
            file.Dispose();
            // 復元ボタンは非アクティブのままにしておく
        }
        // クリアした後で、スクリーンショット画像が存在してなかったら
        else if(DataManager.Instance.GetIsStageClearFunc(_nurieAssetNum) && !File.Exists(saveImageName))
        {
            // 復元ボタンを表示する
            _btnRecoveryClearGo.SetActive(true);

        }


    }


    /// <summary>
    /// 塗り絵の名前イメージをセットする処理
    /// </summary>
    /// <returns></returns>
    private IEnumerator SetNurieNameImageFunc()
    {
        // 遷移元のギャラリー画面をセット
        int selectNumInGallery = StatusManager.SelectNumInGalleryArr[StatusManager.SelectGalleryTypeName];
        int selectGalleryTypeNum = StatusManager.Instance.ConvertSelectGalleryTypeToNumFunc();

        // Polls its name bundle slot each frame, like SetStageImageFunc.
        AssetBundle myAssetBundle = AssetBundleDownloadManager.NurieNameLoadedAssetBundleDataArr[selectGalleryTypeNum][selectNumInGallery][_contentNum];
        while (myAssetBundle == null)
        {
            yield return null;
            myAssetBundle = AssetBundleDownloadManager.NurieNameLoadedAssetBundleDataArr[selectGalleryTypeNum][selectNumInGallery][_contentNum];
        }

        string localizationStr = StatusManager.Instance.GetLocalizeNameFunc();
        string imageAssetName =  
            "textnuriename" + StatusManager.SelectTypeGalleryInNurieDataArr[selectNumInGallery][_contentNum].QAssetName.Replace("nurie","");
        // Overwrites _nurieAssetNum once more, this time from the name asset rather than the
        // picture asset.
        _nurieAssetNum = this._selectStageManager.GetNurieAssetNumFromQAssetNameFunc(imageAssetName);

        // 地名とかローカライズ処理入れる
        string countryNameJpOrCh = localizationStr == "jp" ? "" : "_ch";
        // With asset number 12, jp gives textnuriename12 and any other localization gives
        // textnuriename12_ch.
        string spName = "textnuriename" + _nurieAssetNum + countryNameJpOrCh;
        if (_imageNurieName.sprite != myAssetBundle.LoadAsset<Sprite>(spName))
        {
            _imageNurieName.sprite = myAssetBundle.LoadAsset<Sprite>(spName);
            // Resized only when the sprite changes.
            _imageNurieName.SetNativeSize();
        }
        // 色を白にしておく
        _imageNurieName.color = Color.white;
    }



    /// <summary>
    /// Returns the number last assigned by SetNurieNameImageFunc, or the serialized value before
    /// InitFunc reaches it.
    /// </summary>
    public int GetNurieNumFunc()
    {
        Debug.LogWarning("GetNurieNumFunc _nurieAssetNum : " + _nurieAssetNum);
        return this._nurieAssetNum;
    }



    public void UpdateBtnEditColorSpriteFunc()
    {
        // After an unlock elsewhere, puts the button in the same state InitFunc gives an unlocked
        // color edit: on sprite, no listener, disabled.
        if (DataManager.Instance.GetUnLockColorEditByNurieNumFunc(_nurieAssetNum))
        {
            _btnColorEdit.GetComponent<Image>().sprite = _spBtnColorEdit_on;
            _btnColorEdit.onClick.RemoveAllListeners();
            _btnColorEdit.enabled = false;
        }
    }


    public void UpdateBtnEditColorActiveFunc()
    {
        // Only ever shows the button; a locked nurie leaves it as it is.
        if (DataManager.Instance.GetUnlockNurieNumFunc(this._nurieAssetNum))
        {
            _btnColorEdit.gameObject.SetActive(true);
        }
    }


    public void SetActiveBtnColorGoFunc(bool isActive)
    {
        _btnColorEdit.gameObject.SetActive(isActive);
    }


    private void OnDisable()
    {
        // A stopped InitFunc does not resume on re-enable; it must be started again.
        StopAllCoroutines();
    }
}
