/*
 * Debug screen for editing which gacha panel tiles are unlocked on each premium gallery picture.
 * Start hides the tile template, wires the buttons and starts InitFunc. InitFunc waits for the
 * asset-bundle table, downloads any missing frame bundles and draws the first picture.
 * UpdateDspNurieDataFunc redraws everything from _galleryInArrNum and sets _nurieNum, the key that
 * tile clicks and the all-lock/unlock buttons use to write through DataManager and send to the
 * server. Every change is followed by a redraw, so the tiles show the stored array.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DebugGachaNurieEditor : MonoBehaviour {
    [SerializeField]
    private int _galleryInArrNum;
    [SerializeField]
    private Button _btnBack;
    [SerializeField]
    private Button _btnNext;
    [SerializeField]
    private Button _btnClose;
    [SerializeField]
    private Button _btnAllUnlock;
    [SerializeField]
    private Button _btnAllLock;
    [SerializeField]
    private GameObject _lockPanelRootGo;
    [SerializeField]
    private GameObject _lockPanelGo;
    [SerializeField]
    private Text _textExplain;
    [SerializeField]
    private Text _textNurieAssetNum;
    [SerializeField]
    private Image _imageNurie;
    /// <summary>
    /// One past the highest index _galleryInArrNum may take.
    /// </summary>
    private int _maxNurieCnt;
    private int _selectGalleryTypeNum;
    private int _selectGalleryNum;
    /// <summary>
    /// Loading indicator shown during InitFunc and destroyed after the first redraw.
    /// </summary>
    private GameObject _nowLoadingGo;
    /// <summary>
    /// Asset number of the shown picture; it is only set once the first redraw has run.
    /// </summary>
    private int _nurieNum;
    void Start() {
        // The template tile stays hidden; each redraw clones it and activates the clones.
        this._lockPanelGo.SetActive(false);
        // Logs each QId; _maxNurieCnt is the length of gallery 0, the gallery paging indexes.
        for (int galleryNum = 0; galleryNum < StatusManager.NurieByPremiumGalleryDataArr.Length; galleryNum++) {
            for (int nurieNumInGallery = 0; nurieNumInGallery < StatusManager.NurieByPremiumGalleryDataArr[galleryNum].Length; nurieNumInGallery++) {
                Debug.Log("StatusManager.NurieByPremiumGalleryDataArr[" + galleryNum + "][" + nurieNumInGallery + "].QId: " + StatusManager.NurieByPremiumGalleryDataArr[galleryNum][nurieNumInGallery].QId);
            }
            this._maxNurieCnt = StatusManager.NurieByPremiumGalleryDataArr[0].Length;
        }

        this._btnClose.onClick.AddListener(() => {
            gameObject.SetActive(false);
        });

        this._btnBack.onClick.AddListener(() => {
            this._galleryInArrNum--;
            this.UpdateDspNurieDataFunc();
        });

        this._btnNext.onClick.AddListener(() => {
            this._galleryInArrNum++;
            this.UpdateDspNurieDataFunc();
        });

        this._btnAllUnlock.onClick.AddListener(this.AllUnlockPanelFunc);
        this._btnAllLock.onClick.AddListener(this.AllLockPanelFunc);

        StartCoroutine(this.InitFunc());

    }

    /// <summary>
    ///     パネル全開放ボタン押したときの処理
    /// </summary>
    private void AllUnlockPanelFunc() {
        // Every tile is set to 1, the value the redraw treats as unlocked.
        int[] unlockNumArr = new int[StatusManager.GachaPanelMaxNum];
        for (int i = 0; i < unlockNumArr.Length; i++) {
            unlockNumArr[i] = 1;
        }

        DataManager.Instance.SetGachaUnlockPanelNumArrByNurieFunc(this._nurieNum, unlockNumArr);
        this.SaveUnlockArrForServerFunc(this._nurieNum, unlockNumArr);

        this.UpdateDspNurieDataFunc();
    }

    /// <summary>
    ///     パネル全ロックボタン押したときの処理
    /// </summary>
    private void AllLockPanelFunc() {
        // A new int array is all zeros, so every tile reads as locked.
        int[] unlockNumArr = new int[StatusManager.GachaPanelMaxNum];
        DataManager.Instance.SetGachaUnlockPanelNumArrByNurieFunc(this._nurieNum, unlockNumArr);
        this.SaveUnlockArrForServerFunc(this._nurieNum, unlockNumArr);

        this.UpdateDspNurieDataFunc();
    }

    /// <summary>
    ///     ガチャぬりえパネル解禁状況情報を鯖に送るメソッド
    /// </summary>
    private void SaveUnlockArrForServerFunc(int nurieNum, int[] unlockNumArr) {
        // Started on the NCMB manager, so the upload coroutine belongs to that object rather than
        // to this panel, which the close button deactivates.
        DornelorNCMBManager.Instance.StartCoroutine(DornelorNCMBManager.Instance.SaveGachaUnlockNumArrByNurieDataToServerFunc(nurieNum, unlockNumArr));
    }

    /// <summary>
    ///     初期化メソッド
    /// </summary>
    private IEnumerator InitFunc() {
        // An indicator that already exists is reused.
        if (!this._nowLoadingGo) {
            this._nowLoadingGo = StatusManager.Instance.ShowNowLoadingFunc();
        }

        // Polls once per frame until the download manager has created the bundle table; indexing
        // it before then would hit null.
        while (AssetBundleDownloadManager.NurieImageLoadedAssetBundleDataArr == null) {
            yield return null;
        }

        // Points the shared selection arrays at the premium data, which both the bundle loader and
        // the redraw read.
        StatusManager.SelectReOrderGalleryDataArr = StatusManager.ReOrderPremiumGalleryDataArr;
        StatusManager.SelectTypeGalleryInNurieDataArr = StatusManager.NurieByPremiumGalleryDataArr;

        Debug.Log("AssetBundleDownloadManager.NurieImageLoadedAssetBundleDataArr : " + AssetBundleDownloadManager.NurieImageLoadedAssetBundleDataArr);
        // The first redraw needs the bundles, so it waits for the whole download loop.
        yield return StartCoroutine(this.LoadAssetBundleFunc());

        this.UpdateDspNurieDataFunc();
        Destroy(this._nowLoadingGo);
    }

    /// <summary>
    ///     表示更新メソッド
    /// </summary>
    private void UpdateDspNurieDataFunc() {
        this._btnBack.gameObject.SetActive(true);
        this._btnNext.gameObject.SetActive(true);

        // Clamps the index into [0, _maxNurieCnt - 1] and hides whichever button would step
        // outside; with 12 pictures, index 11 hides next, and a further ++ is pulled back to 11.
        if (this._galleryInArrNum <= 0) {
            this._btnBack.gameObject.SetActive(false);
            this._galleryInArrNum = 0;
        }

        if (this._galleryInArrNum >= this._maxNurieCnt - 1) {
            this._btnNext.gameObject.SetActive(false);
            this._galleryInArrNum = this._maxNurieCnt - 1;
        }

        // Integer division: indices 0–9 give 0, and 10–19 give 1.
        this._selectGalleryNum = this._galleryInArrNum / 10;

        Debug.Log("StatusManager.NurieByPremiumGalleryDataArr[" + 0 + "][" + this._galleryInArrNum + "].QId: " + StatusManager.NurieByPremiumGalleryDataArr[0][this._galleryInArrNum].QId);
        // Old tiles are destroyed from the end backward. Destroy only takes effect at frame end,
        // so DetachChildren empties the root at once and the old tiles no longer count as
        // children.
        for (int childrenCnt = this._lockPanelRootGo.transform.childCount - 1; childrenCnt >= 0; childrenCnt--) {
            Destroy(this._lockPanelRootGo.transform.GetChild(childrenCnt).gameObject);
        }
        this._lockPanelRootGo.transform.DetachChildren();

        int unlockCnt = 0;
        // The tile state is keyed by the number in the asset name, e.g. "nurie12" gives 12, read
        // from gallery 0, the same key the clicks and the gacha itself use.
        int nurieNum = this.GetNurieAssetNumFromQAssetNameFunc(StatusManager.NurieByPremiumGalleryDataArr[0][this._galleryInArrNum].QAssetName);
        int[] unlockArr = DataManager.Instance.GetGachaUnlockPanelNumArrByNurieFunc(nurieNum);
        // Side length of the square grid in tiles, e.g. 5 for 25 tiles.
        float root = Mathf.Sqrt(StatusManager.GachaPanelMaxNum);

        for (int i = 0; i < StatusManager.GachaPanelMaxNum; i++) {
            bool isUnlock = false;
            // With no stored array, every tile counts as locked.
            if (unlockArr != null) {
                isUnlock = unlockArr[i] == 1;
            }

            // worldPositionStays is true, so position, scale and size are set explicitly below.
            GameObject panelGo = Instantiate(this._lockPanelGo, this._lockPanelRootGo.transform, true);
            panelGo.name = "panel" + i;
            Text numText = panelGo.transform.GetChild(0).gameObject.GetComponent<Text>();
            numText.text = (i + 1).ToString();
            numText.color = new Color(1.0f, 1.0f, 1.0f, 0.4f);
            panelGo.SetActive(true);

            // Tiles fill a 400-unit square centred on the root. With 25 tiles, size is 80. Tile 7
            // has column 7 % 5 = 2 and row floor(7 / 5f) = 1, so x = -200 + 160 + 40 = 0 and y =
            // 200 - 80 - 40 + 3 = 83. Because root is a float, i / root is float division and
            // Mathf.Floor yields the row.
            float size = 400 / root;
            float panelXPos = (-200) + (i % root) * size + size / 2;
            float panelYPos = 200 - (Mathf.Floor(i / root)) * size - size / 2 + 3;

            panelGo.transform.localPosition = new Vector2(panelXPos, panelYPos);
            panelGo.transform.localScale = Vector3.one;
            panelGo.GetComponent<RectTransform>().sizeDelta = new Vector2(size, size);
            // Copy of i so each click handler keeps its own tile number.
            int panelNum = i;
            panelGo.GetComponent<Button>().onClick.AddListener(() => {
                this.UpdateUnlockFunc(panelNum);
            });
            Image panelImage = panelGo.GetComponent<Image>();
            // Locked tiles are opaque and counted; unlocked tiles fade to quarter alpha. unlockCnt
            // therefore counts locked tiles.
            if (!isUnlock) {
                panelImage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                unlockCnt++;
            } else {
                panelImage.color = new Color(1.0f, 1.0f, 1.0f, 0.25f);
            }
        }

        // Shows the number of locked tiles; zero switches to the all-unlocked message.
        this._textExplain.text = unlockCnt + " / 25";
        if (unlockCnt == 0) {
            this._textExplain.text = "全解禁ずみです。";
        }

        // Bundle for the shown picture, from the table filled by LoadAssetBundleFunc.
        var assetBundle = AssetBundleDownloadManager.NurieImageLoadedAssetBundleDataArr[this._selectGalleryTypeNum][this._selectGalleryNum][this._galleryInArrNum];
        string nurieNumStr = StatusManager.SelectTypeGalleryInNurieDataArr[this._selectGalleryNum][this._galleryInArrNum].QAssetName;
        // _nurieNum comes from QAssetName, as the tile state above; clicks and all-lock/unlock
        // use _nurieNum.
        this._nurieNum = this.GetNurieAssetNumFromQAssetNameFunc(nurieNumStr);
        string assetName = "nurie" + this._nurieNum + "_waku";

        // The frame sprite is only assigned when it differs from the current one.
        if (this._imageNurie.sprite != assetBundle.LoadAsset<Sprite>(assetName)) {
            this._imageNurie.sprite = assetBundle.LoadAsset<Sprite>(assetName);
        }

        this._textNurieAssetNum.text = "nurie asset num : " + this._nurieNum;
    }

    private IEnumerator LoadAssetBundleFunc() {
        // Fixes the type index to premium; _selectGalleryNum still has its default of 0 here,
        // because no redraw has run yet.
        this._selectGalleryTypeNum = (int) StatusManager.GalleryNameEnum.Premium;
        Debug.Log("AssetBundleDownloadManager.NurieImageLoadedAssetBundleDataArr[_selectGalleryTypeNum] : " + AssetBundleDownloadManager.NurieImageLoadedAssetBundleDataArr[this._selectGalleryTypeNum].Length);
        Debug.Log("AssetBundleDownloadManager.NurieImageLoadedAssetBundleDataArr[_selectGalleryTypeNum][_selectGalleryNum] : " + AssetBundleDownloadManager.NurieImageLoadedAssetBundleDataArr[this._selectGalleryTypeNum][this._selectGalleryNum].Length);

        // Downloads bundles one at a time and skips slots that already hold one; Unity's object
        // truth test treats a missing or destroyed bundle as empty.
        for (int i = 0; i < AssetBundleDownloadManager.NurieImageLoadedAssetBundleDataArr[this._selectGalleryTypeNum][this._selectGalleryNum].Length; i++) {
            if (AssetBundleDownloadManager.NurieImageLoadedAssetBundleDataArr[this._selectGalleryTypeNum][this._selectGalleryNum][i]) {
                continue;
            }

            // The download key is the numeric part of QId, e.g. "id12" gives "12".
            string nurieNumStr = StatusManager.SelectTypeGalleryInNurieDataArr[this._selectGalleryNum][i].QId.Replace("id", "");
            System.Uri imageFileUri = AssetBundleDownloadManager.Instance.GetNurieWakuUriFunc(nurieNumStr);

            Debug.Log("uri : " + imageFileUri);
            // Copied so the callback writes into the slot for this pass.
            int nurieNumInGallery = i;
            yield return StartCoroutine(AssetBundleDownloadManager.Instance.DownloadAssetBundle(imageFileUri, (assetBundle) => {
                AssetBundleDownloadManager.NurieImageLoadedAssetBundleDataArr[this._selectGalleryTypeNum][this._selectGalleryNum][nurieNumInGallery] = assetBundle;
            }));
        }

    }

    /// <summary>
    ///     ぬりえアセット名からぬりえ番号取得するメソッド
    /// </summary>
    public int GetNurieAssetNumFromQAssetNameFunc(string nurieAssetName) {
        // "textnuriename" has to be stripped before "nurie", because removing "nurie" first would
        // turn "textnuriename5" into "textname5". With this order, "nurie12" gives 12 and
        // "textnuriename5" gives 5. Text that is still not a number throws FormatException.
        return System.Convert.ToInt32(nurieAssetName.Replace("textnuriename", "").Replace("nurie", ""));
    }

    /// <summary>
    ///     解禁状況更新メソッド
    /// </summary>
    /// <param name="panelNum"></param>
    private void UpdateUnlockFunc(int panelNum) {
        // Flips the clicked tile between 1 and 0 in the stored array, stores the whole array
        // locally, sends it to the server, then redraws.
        int[] unlockArr = DataManager.Instance.GetGachaUnlockPanelNumArrByNurieFunc(this._nurieNum);

        unlockArr[panelNum] = unlockArr[panelNum] == 1 ? 0 : 1;

        DataManager.Instance.SetGachaUnlockPanelNumArrByNurieFunc(this._nurieNum , unlockArr);
        this.SaveUnlockArrForServerFunc(this._nurieNum , unlockArr);
        this.UpdateDspNurieDataFunc();
    }
}
