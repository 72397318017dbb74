/*
 * Runs the stage-select scene. Start launches InitFunc, which waits for StatusManager and the
 * nurie data, sizes the gallery-button bundle cache, and runs ChangeGalleryFunc for the
 * last-played gallery. ChangeGalleryFunc shows the loading overlay and tap blocker, stores the
 * gallery index in StatusManager and starts LoadAssetFunc. LoadAssetFunc downloads any missing
 * nurie image, nurie name and gallery-button asset bundles one after another, then raises
 * _isLoadedAssetBundle. Both coroutines poll that flag before going on. When they do, the grids
 * are rebuilt, the selected gallery button is raised, and the clear effect and ad logic run.
 */
using Common.Manager;
using Dornelor.Here18Nov21011745885.Grids;
using Dornelor.Here18Nov21013227087.Grids;
using System;
using System.Collections;
using UnityEngine;

public class SelectStageManager : MonoBehaviour
{
    /// <summary>
    /// Static, so it keeps its last value across visits to this scene. InitFunc sets it false on
    /// entry and true only after the first gallery's bundles are loaded and StageClearEffectFunc
    /// has been started.
    /// </summary>
    public static bool IsInit;

    [SerializeField]
    private Camera _camera;

    [SerializeField]
    private BasicGridAdapterSelectNurie _basicGridAdapterSelectNurie;
    [SerializeField]
    private BasicGridAdapterSelectGallery _basicGridAdapterSelectGallery;

    [SerializeField]
    private NurieJsonLoadManager _nurieJsonLoadManager;

    [SerializeField]
    private GameObject _blockTapGo;
    [SerializeField]
    private ParticleManager _particleManager;

    private int[][] _nurieNumArr;

    /// <summary>
    /// Completion flag shared by the coroutines. ChangeGalleryFunc clears it before loading, and
    /// LoadAssetFunc sets it only after all three download passes. InitFunc and ChangeGalleryFunc
    /// wait on it frame by frame.
    /// </summary>
    private bool _isLoadedAssetBundle;

    /// <summary>
    /// Loading overlay, created lazily by ShowNowLoadingFunc and reused on every gallery change.
    /// </summary>
    private GameObject _nowLoadingGo;

    public int UnlockGalleryInContentNum;

    void Start()
    {
        Debug.Log("SelectStageManager Start");
        _nurieNumArr = new int[6][];
        _nurieNumArr[0] = new int[0];

        // Stops any coroutine already running on this component, so no earlier load runs alongside
        // the new InitFunc.
        this.StopAllCoroutines();

        StartCoroutine(InitFunc());
    }

    IEnumerator InitFunc()
    {
        Debug.LogWarning("1 SelectStageManager InitFunc");
        // Reset here because the static flag may still be true from an earlier visit to this
        // scene.
        IsInit = false;

        yield return null;

        SoundManager.Instance.ChangeBgmFunc();

        BestHTTP.Caching.HTTPCacheService.BeginClear();

        yield return null;

        _isLoadedAssetBundle = false;

        Canvas[] canvases = FindObjectsOfType<Canvas>();

        for (int i = 0; i < canvases.Length; i++)
        {
            Debug.Log("canvas : " + canvases[i]);

            // Every Canvas in the scene is passed to StatusManager together with this scene's
            // camera.
            StatusManager.Instance.SetCanvasAcceptValFunc(canvases[i], _camera);
        }

        Debug.LogWarning("1 SelectStageManager StatusManager.IsInit : " + StatusManager.IsInit);
        // The waits run in order: StatusManager, then the nurie data, then a non-empty reordered
        // gallery list. The gallery-button bundle array below is sized from that list, so it must
        // be filled first. While the list stays empty, this coroutine keeps waiting and IsInit
        // stays false.
        while (!StatusManager.IsInit)
        {
            yield return null;
        }
        Debug.LogWarning("2 SelectStageManager InitFunc");
        while (!NurieJsonLoadManager.Instance.IsInitGalleryInNurieDataArr)
        {
            yield return null;
        }
        while (StatusManager.SelectReOrderGalleryDataArr.Length == 0)
        {
            yield return null;
        }

        Debug.LogWarning("3 SelectStageManager InitFunc");

        Debug.LogWarning("StatusManager.SelectReOrderGalleryDataArr");
        // A fresh array is made on each InitFunc run, with every slot null. LoadAssetFunc's third
        // pass fills each slot in it.
        AssetBundleDownloadManager.GalleryBtnLoadedAssetBundleData = new AssetBundle[StatusManager.SelectReOrderGalleryDataArr.Length];

        var selectGalleryTypeToNum = StatusManager.Instance.ConvertSelectGalleryTypeToNumFunc();
        Debug.LogWarning("selectGalleryTypeToNum : " + selectGalleryTypeToNum);
        // The last-played gallery index for the current gallery type. It is passed with
        // isSetLastPlayQPos true, so the gallery grid is told to position for the last play.
        var lastPlayGalleryNum = DataManager.Instance.GetLastPlayGalleryNumArr(selectGalleryTypeToNum);
        // Runs as its own coroutine. InitFunc only watches _isLoadedAssetBundle, so it can resume
        // before ChangeGalleryFunc has rebuilt the grids.
        StartCoroutine(ChangeGalleryFunc(lastPlayGalleryNum, true));

        while (!_isLoadedAssetBundle)
        {
            yield return null;
        }

        Debug.LogWarning("4 SelectStageManager InitFunc");

        // Started, not awaited. IsInit becomes true at once, even while the effect's 0.1 second
        // wait is pending.
        StartCoroutine(StageClearEffectFunc());

        IsInit = true;
    }

    /// <summary>
    /// galleryNum indexes both SelectReOrderGalleryDataArr and SelectTypeGalleryInNurieDataArr for
    /// the current gallery type. isSetLastPlayQPos is passed on to the gallery grid's InitFunc.
    /// </summary>
    public IEnumerator ChangeGalleryFunc(int galleryNum, bool isSetLastPlayQPos)
    {
        Debug.LogWarning("ChangeGalleryFunc galleryNum : " + galleryNum);

        Resources.UnloadUnusedAssets();

        if (!_nowLoadingGo)
        {
            ShowNowLoadingFunc();
        }
        _nowLoadingGo.SetActive(true);

        Resources.UnloadUnusedAssets();

        // Taps stay blocked from here until the bundles are loaded and both grids have been
        // started.
        _blockTapGo.SetActive(true);

        _isLoadedAssetBundle = false;

        // Stored before LoadAssetFunc starts, because LoadAssetFunc and
        // UpdateSelectBtnGalleryPosFunc read the gallery index back from StatusManager rather than
        // from a parameter.
        StatusManager.SelectNumInGalleryArr[StatusManager.SelectGalleryTypeName] = galleryNum;
        StartCoroutine(LoadAssetFunc());
        while (!_isLoadedAssetBundle)
        {
            yield return null;
        }

        // The gallery grid's InitFunc runs as a coroutine on that adapter. The blocker and overlay
        // below are hidden without waiting for it to finish.
        _basicGridAdapterSelectGallery.StartCoroutine(_basicGridAdapterSelectGallery.InitFunc(isSetLastPlayQPos));
        _basicGridAdapterSelectNurie.InitFunc();

        _blockTapGo.SetActive(false);

        UpdateSelectBtnGalleryPosFunc();

        _nowLoadingGo.SetActive(false);

        // The review prompt is checked after every gallery change, not only the first.
        ShowDialogReviewFunc();
    }

    /// <summary>
    /// Every gallery button is first reset to its local origin. The one whose MyGalleryNum matches
    /// the current gallery is then moved up 30 units and made the bee effect's target. For example,
    /// with index 2 selected, the third reordered entry's GId is converted, and the button with
    /// that number ends at (0, 30, 0).
    /// </summary>
    public void UpdateSelectBtnGalleryPosFunc()
    {
        SelectGalleryClass[] selectGalleryClasses = FindObjectsOfType<SelectGalleryClass>();
        SelectStageEffectBee selectStageEffectBee = FindObjectOfType<SelectStageEffectBee>();

        var nowNum = StatusManager.SelectNumInGalleryArr[StatusManager.SelectGalleryTypeName];

        for (int i = 0; i < selectGalleryClasses.Length; i++)
        {
            var btnSelectGalleryTrn = selectGalleryClasses[i].BtnSelectGallery.transform;
            btnSelectGalleryTrn.localPosition = Vector3.zero;

            var galleryIdStr = StatusManager.SelectReOrderGalleryDataArr[nowNum].GId;
            // Gallery ids become numbers for comparison with MyGalleryNum;
            // ConvertGalleryIdToGalleryNumFunc throws on a non-numeric result.
            var myGalleryNum = StatusManager.Instance.ConvertGalleryIdToGalleryNumFunc(galleryIdStr);
            if (selectGalleryClasses[i].MyGalleryNum == myGalleryNum)
            {
                btnSelectGalleryTrn.localPosition = Vector3.up * 30;
                selectStageEffectBee.TargetBtnGo = selectGalleryClasses[i].gameObject;
            }
        }
    }

    /// <summary>
    /// Three passes: nurie images, nurie names, then buttons for every gallery in the reordered
    /// list. Each download is awaited with yield return StartCoroutine, so they run one at a time.
    /// Slots already holding a bundle are skipped, so a revisit fetches only what is missing. The
    /// nurie caches are indexed [gallery type][gallery][nurie].
    /// </summary>
    IEnumerator LoadAssetFunc()
    {
        Debug.Log("LoadAssetFunc");

        yield return null;

        var serverBaseURL = StatusManager.ServerBaseNurieURL + "dev/Android";

        var galleryArrNum = StatusManager.SelectNumInGalleryArr[StatusManager.SelectGalleryTypeName];
        Debug.Log("StatusManager.SelectGalleryTypeName : " + StatusManager.SelectGalleryTypeName);
        Debug.Log("galleryArrNum : " + galleryArrNum);

        var nurieInSelectTypeGalleryDataArr = StatusManager.SelectTypeGalleryInNurieDataArr[galleryArrNum];
        Debug.LogWarning("StatusManager.SelectTypeGalleryInNurieDataArr[galleryArrNum] : " + StatusManager.SelectTypeGalleryInNurieDataArr[galleryArrNum]);
        Debug.LogWarning("galleryArrNum : " + galleryArrNum);

        var localizeName = StatusManager.Instance.GetLocalizeNameFunc();
        var selectGalleryTypeNum = StatusManager.Instance.ConvertSelectGalleryTypeToNumFunc();

        for (int i = 0; i < nurieInSelectTypeGalleryDataArr.Length; i++)
        {
            // Unity object truthiness: a null or destroyed AssetBundle both count as not loaded.
            if (!AssetBundleDownloadManager.NurieImageLoadedAssetBundleDataArr[selectGalleryTypeNum][galleryArrNum][i])
            {
                // Removing "id" turns a QId such as "id12" into "12" for the URL.
                var imageArrNumStr = StatusManager.SelectTypeGalleryInNurieDataArr[galleryArrNum][i].QId.Replace("id", "");
                Uri nurieImageURL = AssetBundleDownloadManager.Instance.GetNurieWakuUriFunc(imageArrNumStr);

                // The loop variable is copied because the callback runs after later iterations.
                // Capturing i itself would write every result into the slot of i's final value.
                int index = i;
                yield return StartCoroutine(AssetBundleDownloadManager.Instance.DownloadAssetBundle(nurieImageURL, r => AssetBundleDownloadManager.NurieImageLoadedAssetBundleDataArr[selectGalleryTypeNum][galleryArrNum][index] = r));
            }
        }

        Debug.Log("ぬりえ Name\u3000ローディング（選択ギャラリー内） ");
        for (int i = 0; i < nurieInSelectTypeGalleryDataArr.Length; i++)
        {
            if (!AssetBundleDownloadManager.NurieNameLoadedAssetBundleDataArr[selectGalleryTypeNum][galleryArrNum][i])
            {
                int k = i;
                var imageArrNumStr = StatusManager.SelectTypeGalleryInNurieDataArr[galleryArrNum][i].QId.Replace("id", "");
                Uri nurieNameImageURL = AssetBundleDownloadManager.Instance.GetNurieNameUriFunc(imageArrNumStr);

                yield return StartCoroutine(AssetBundleDownloadManager.Instance.DownloadAssetBundle(nurieNameImageURL, r => AssetBundleDownloadManager.NurieNameLoadedAssetBundleDataArr[selectGalleryTypeNum][galleryArrNum][k] = r));
            }
        }

        Debug.Log("ギャラリーボタン（画面下部）\u3000ローディング ");

        for (int i = 0; i < StatusManager.SelectReOrderGalleryDataArr.Length; i++)
        {
            if (!AssetBundleDownloadManager.GalleryBtnLoadedAssetBundleData[i])
            {
                // The button URL is built from the gallery type as a lowercase string and the
                // gallery's number taken from its GId.
                var parentGalleryType = StatusManager.Instance.ConvertGalleryTypeToLowerStr(StatusManager.SelectGalleryTypeName);
                var selectedGalleryNum = StatusManager.Instance.ConvertGalleryIdToGalleryNumFunc(StatusManager.SelectReOrderGalleryDataArr[i].GId);

                Uri galleryImageURL = AssetBundleDownloadManager.Instance.GetGalleryBtnUriFunc(parentGalleryType, selectedGalleryNum.ToString());

                int index = i;
                yield return StartCoroutine(AssetBundleDownloadManager.Instance.DownloadAssetBundle(galleryImageURL, r => AssetBundleDownloadManager.GalleryBtnLoadedAssetBundleData[index] = r));
            }
        }

        // Set only after all three passes have completed. This releases both ChangeGalleryFunc and
        // InitFunc.
        _isLoadedAssetBundle = true;
    }

    /// <summary>
    /// The game-clear particles are switched off before the unlock particles start, then the
    /// announcement dialog is shown.
    /// </summary>
    public void ShowDialogUnLockColorEditAnnounceFunc()
    {
        _particleManager.OffGameClearParticleFunc();
        _particleManager.StageSelectUnLockColorEditFunc();

        GameObject dialog = Instantiate(Resources.Load<GameObject>("Prefabs/Dialog/CanvasDialogUnLockColorEditAnnounce"));
        dialog.transform.name = "CanvasDialogUnLockColorEditAnnounce";
        dialog.SetActive(true);
    }

    /// <summary>
    /// With no pending clear effect, a saved visit counter rises by one, and once it exceeds 5 it
    /// resets to 0 and an interstitial ad is shown. Starting from 0, the ad comes on every seventh
    /// such visit. With a pending effect, everything happens only when returning from the Game
    /// scene. Otherwise the flag stays set for a later visit.
    /// </summary>
    IEnumerator StageClearEffectFunc()
    {
        var galleryArrNum = StatusManager.SelectNumInGalleryArr[StatusManager.SelectGalleryTypeName];
        var lastPlayNurieNum = DataManager.Instance.GetLastPlayNurieNumFunc(galleryArrNum, StatusManager.SelectGalleryTypeName);
        var isPlayClearEffect = DataManager.Instance.GetIsPlayClearEffectFunc(lastPlayNurieNum);
        Debug.Log("checkStageNum :" + lastPlayNurieNum + " ,isPlayStageClearEffect : " + isPlayClearEffect +
        " ,StatusManager.OldScene : " + StatusManager.Instance.OldSceneStr
            );

        if (!isPlayClearEffect)
        {
            var transitionSelectStageSceneCnt = DataManager.Instance.GetTransitionSelectStageSceneCntFunc();
            if (transitionSelectStageSceneCnt > 5)
            {
                transitionSelectStageSceneCnt = 0;
                AdManager.Instance.ShowInterstitialAdFunc();
            }
            else
            {
                transitionSelectStageSceneCnt++;
            }
            DataManager.Instance.SetTransitionSelectStageSceneCntFunc(transitionSelectStageSceneCnt);
        }
        else
        {
            if (StatusManager.Instance.OldSceneStr == StatusManager.SceneNameEnum.Game)
            {
                AdManager.Instance.ShowInterstitialAdFunc();

                // A short pause after the interstitial call, before the clear particles start.
                yield return new WaitForSeconds(0.1f);

                _particleManager.StageSelectGameClearFunc();

                float clearTime = StatusManager.TmpStageClearTime;
                float clearBestTime = StatusManager.TmpStageClearBestTime;

                Debug.Log("StageClearEffectFunc clearTime : " + clearTime);
                Debug.Log("StageClearEffectFunc bestTime : " + clearBestTime);

                // The pending-effect flag is cleared before the dialog opens, so this nurie's
                // clear effect plays only once.
                DataManager.Instance.SetIsPlayClearEffectFunc(lastPlayNurieNum, false);
                GameObject dialog_NurieClearTime = Instantiate(Resources.Load<GameObject>("Prefabs/Dialog/CanvasDialogNurieClearTime"));
                dialog_NurieClearTime.transform.name = "CanvasDialogNurieClearTime";
                dialog_NurieClearTime.SetActive(true);
                dialog_NurieClearTime.GetComponent<CanvasDialogNurieClearTime>().SetDialogClearTimeFunc(clearTime, clearBestTime);
            }
        }
    }

    /// <summary>
    /// Each call instantiates a new copy. Renaming it drops the "(Clone)" suffix Unity adds, so the
    /// instance carries the prefab's name.
    /// </summary>
    public void ShowDialogUnLockColorEditFunc()
    {
        GameObject dialog = Instantiate(Resources.Load<GameObject>("Prefabs/Dialog/CanvasDialogUnlockColorEdit"));
        dialog.name = "CanvasDialogUnlockColorEdit";
        dialog.SetActive(true);
    }

    public void ShowDialogShortageInkFunc()
    {
        GameObject dialog = Instantiate(Resources.Load<GameObject>("Prefabs/Dialog/CanvasDialogShortageInkNum"));
        dialog.name = "CanvasDialogShortageInkNum";
        dialog.SetActive(true);
    }

    public void ShowDialogUnLockColorEditEndFunc()
    {
        GameObject dialog = Instantiate(Resources.Load<GameObject>("Prefabs/Dialog/CanvasDialogUnLockColorEditEnd"));
        dialog.name = "CanvasDialogUnLockColorEditEnd";
        dialog.SetActive(true);
    }

    /// <summary>
    /// "textnuriename" must be stripped before "nurie". The other order turns "textnuriename7" into
    /// "textname7", which Convert.ToInt32 rejects with a FormatException. Here "textnuriename7"
    /// gives 7 and "nurie12" gives 12.
    /// </summary>
    public int GetNurieAssetNumFromQAssetNameFunc(string nurieAssetName)
    {
        return Convert.ToInt32(nurieAssetName.Replace("textnuriename", "").Replace("nurie", ""));
    }

    /// <summary>
    /// The overlay is instantiated on the first call only. Later calls just reactivate it.
    /// </summary>
    public void ShowNowLoadingFunc()
    {
        if (!_nowLoadingGo)
        {
            _nowLoadingGo = Instantiate(Resources.Load<GameObject>("Prefabs/Common/CanvasNowLoading"));
            _nowLoadingGo.name = "CanvasNowLoading";
        }

        _nowLoadingGo.SetActive(true);
    }

    /// <summary>
    /// Counts cleared nurie across all nurie data, taking each number from its asset name (for
    /// example "nurie5" gives 5). When 11 or more are cleared and the review has not been shown,
    /// the dialog opens once, and the persisted flag stops it reappearing.
    /// </summary>
    void ShowDialogReviewFunc()
    {
        int clearCnt = 0;

        for (int i = 0; i < StatusManager.NurieAllDataClassArr.Length; i++)
        {
            int nurieNum = Convert.ToInt32(StatusManager.NurieAllDataClassArr[i].QAssetName.Replace("nurie", ""));
            if (DataManager.Instance.GetIsStageClearFunc(nurieNum)) clearCnt++;
        }

        if (clearCnt > 10 && !DataManager.Instance.GetShowEndReviewFunc())
        {
            GameObject dialog = Instantiate(Resources.Load<GameObject>("Prefabs/Dialog/CanvasDialogReview"));
            dialog.name = "CanvasDialogReview";
            dialog.SetActive(true);
            DataManager.Instance.SetShowEndReviewFunc(true);
        }
    }

    private void OnDisable()
    {
        // Stops downloads and waits before the bundles are unloaded.
        this.StopAllCoroutines();

        for (int i = 0; i < AssetBundleDownloadManager.GalleryBtnLoadedAssetBundleData.Length; i++)
        {
            // Unload(false) frees the bundle data but keeps assets already loaded from it.
            if (AssetBundleDownloadManager.GalleryBtnLoadedAssetBundleData[i]) AssetBundleDownloadManager.GalleryBtnLoadedAssetBundleData[i].Unload(false);
        }
    }

    /// <summary>
    /// Asks every premium nurie panel currently in the scene to refresh itself.
    /// </summary>
    public void UpdatePremiumNurieUnlockFunc()
    {
        var selectPremiumNurieClassArr = FindObjectsOfType<SelectPremiumNurieClass>();
        for (int i = 0; i < selectPremiumNurieClassArr.Length; i++)
        {
            selectPremiumNurieClassArr[i].UpdatePanelFunc();
        }
    }
    private string _loadStatus = "Waiting for user interaction";
}
