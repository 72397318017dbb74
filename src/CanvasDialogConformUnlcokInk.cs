using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a confirmation dialog for unlocking a coloring picture with ink. InitFunc must be called
/// after the dialog is created: it stores the picture's asset number, the ink cost and an object to
/// hide, wires both buttons and starts loading the preview. Yes runs
/// SaveUnlockNurieInfoForServerFunc. That coroutine marks the picture unlocked locally, waits for
/// the server save and only then spends the ink. It then opens the result dialog, hides the target
/// object, refreshes the select buttons and destroys this dialog.
/// </summary>
public class CanvasDialogConformUnlcokInk : DornelorDialog
{
    [SerializeField]
    private Button _btnCYes;
    [SerializeField]
    private Button _btnClose;
    [SerializeField]
    private Text _textInkNum;
    [SerializeField]
    private Image _imageNurie;

    /// <summary>
    /// The asset number of the picture being unlocked. It is passed to DataManager, to the server
    /// save and to the result dialog.
    /// </summary>
    int _nurieAssetNum;

    /// <summary>
    /// The ink cost. It is shown as text and consumed after the server save.
    /// </summary>
    int _inkNum;

    /// <summary>
    /// The object deactivated once the unlock completes.
    /// </summary>
    GameObject _disableTargetGo;

    SelectStageManager _selectStageManager;

    private void Start()
    {
    }

    public void InitFunc(int nurieAssetNum, int inkNum, GameObject disableGo)
    {
        _nurieAssetNum = nurieAssetNum;

        _inkNum = inkNum;
        _textInkNum.text = "x" + inkNum;

        _disableTargetGo = disableGo;

        // Listeners are added in InitFunc rather than in Start, so each InitFunc call adds another
        // set of handlers.
        _btnCYes.onClick.AddListener(() =>
        {
            // Disabled at the first tap, so a tap during the server save starts no second unlock.
            _btnCYes.enabled = false;
            StartCoroutine(SaveUnlockNurieInfoForServerFunc());
        });

        _btnClose.onClick.AddListener(() =>
        {
            SoundManager.Instance.PlayClickSeFunc();
            Destroy(gameObject);
        });

        // nurieimageをセット
        StartCoroutine(SetNurieImageFunc());

    }

    private IEnumerator SaveUnlockNurieInfoForServerFunc()
    {
        DataManager.Instance.SetUnlockNurieNumFunc(_nurieAssetNum, true);
        // The yield waits until the server coroutine finishes, so ink is only spent after the save
        // step has run.
        yield return DornelorNCMBManager.Instance.StartCoroutine(DornelorNCMBManager.Instance.SaveIsUnlockNurieToServerFunc(_nurieAssetNum, true));

        FindObjectOfType<InkManager>().ConsumeInkFunc(_inkNum);

        GameObject dialogUnlockNurieConsumeInk = Instantiate(Resources.Load("Prefabs/Dialog/CanvasDialogUnlockNurieConsumeInk") as GameObject);
        dialogUnlockNurieConsumeInk.name = "CanvasDialogUnlockNurieConsumeInk";
        dialogUnlockNurieConsumeInk.SetActive(true);
        dialogUnlockNurieConsumeInk.GetComponent<CanvasDialogUnlockNurieConsumeInk>().InitFunc(_nurieAssetNum);

        _disableTargetGo.SetActive(false);

        // 描いてみるボタン更新
        var array = FindObjectsOfType<SelectNurieClass>();
        foreach (var cls in array)
        {
            // Each SelectNurieClass in the scene refreshes its edit-button state, so the newly
            // unlocked picture shows as available.
            cls.UpdateBtnEditColorActiveFunc();
        }

        Destroy(gameObject);
    }

    /// <summary>
    /// Waits for the gallery's asset bundle to finish loading, then sets the preview sprite for the
    /// picture chosen in SelectStageManager.
    /// </summary>
    private IEnumerator SetNurieImageFunc()
    {
        _selectStageManager = FindObjectOfType<SelectStageManager>();

        // nurieimageをセット
        int selectGalleryTypeNum = StatusManager.Instance.ConvertSelectGalleryTypeToNumFunc();
        int selectNumInGallery = StatusManager.SelectNumInGalleryArr[StatusManager.SelectGalleryTypeName];
        AssetBundle assetBundle = AssetBundleDownloadManager.NurieImageLoadedAssetBundleDataArr[selectGalleryTypeNum][selectNumInGallery][_selectStageManager.UnlockGalleryInContentNum];
        // The bundle slot stays empty until the download lands. Unity's bool check treats a null
        // or destroyed bundle as false, so the loop polls once per frame.
        while (!assetBundle)
        {
            yield return null;
            assetBundle = AssetBundleDownloadManager.NurieImageLoadedAssetBundleDataArr[selectGalleryTypeNum][selectNumInGallery][_selectStageManager.UnlockGalleryInContentNum];
        }
        // The name is built from QAssetName with "nurie" removed. For example, "nurie12" gives
        // "textnuriename12", which is then mapped to an asset number.
        string tmpQAssetName = "textnuriename" + StatusManager.SelectTypeGalleryInNurieDataArr[selectNumInGallery][_selectStageManager.UnlockGalleryInContentNum].QAssetName.Replace("nurie", "");
        int tmpSelectNurieAssetNum = _selectStageManager.GetNurieAssetNumFromQAssetNameFunc(tmpQAssetName);
        // If the lookup returns 7, the sprite loaded is "nurie7_waku".
        string spriteName = "nurie" + tmpSelectNurieAssetNum + "_waku";

        // The sprite is assigned only when it differs from the one already shown.
        if (_imageNurie.sprite != assetBundle.LoadAsset<Sprite>(spriteName))
        {
            _imageNurie.sprite = assetBundle.LoadAsset<Sprite>(spriteName);
        }
    }
}
