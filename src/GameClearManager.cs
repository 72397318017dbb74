/*
 * Runs the stage-clear screen for a coloring picture: it records the clear, plays the clear
 * animation and captures the finished picture as a PNG, which is then used to return to stage
 * select, share to Twitter or Instagram, or save to the gallery. GameClearFunc is the entry point;
 * a negative playTime selects an image-generation mode that skips the records and animation, waits
 * until no block is white, then takes the OK path by itself. The OK, share and camera-roll paths
 * each call SetReadySaveClearImagePngFunc first and then SaveClearImagePngFunc, which reads the
 * screen at end of frame, writes the PNG and passes the texture to a callback. The _canBtnTouch
 * flag is shared by the share and camera-roll handlers to ignore taps while one of them is under
 * way. When NurieManager reports browse mode, the clear-screen teardown and restore are skipped.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using BitBenderGames;
using SA.CrossPlatform.Social;
using SA.Android.Utilities;
using SA.CrossPlatform.UI;
using SA.CrossPlatform.App;
using SA.Foundation.Templates;

public class GameClearManager : MonoBehaviour
{
    /// <summary>
    /// Only Twitter and Instagram are passed to OnClickBtnShareFunc, and any value other than
    /// Twitter takes its Instagram branch; CameraRoll saving goes through OnClickCameraRollFunc
    /// instead.
    /// </summary>
    public enum ShareType
    {
        Twitter,
        Instagram,
        CameraRoll,
    }

    [SerializeField] private TouchInputController _touchInputController;
    [SerializeField] private MobileTouchCamera _mobileTouchCamera;

    [SerializeField] private GameObject _btnColorRootGo;
    [SerializeField] private GameObject _btnBottomRootGo;
    [SerializeField] private GameObject _gameClearRootGo;
    [SerializeField] private Button _btnOk;
    [SerializeField] private Button _btnTwitter;
    [SerializeField] private Button _btnInstagram;

    [SerializeField] private GameObject _imageTwitterRewardGo;
    [SerializeField] private Text _textTwitterRewardNum;
    [SerializeField] private GameObject _imageInstaRewardGo;
    [SerializeField] private Text _textInstagramRewardNum;

    [SerializeField] private Button _btnCameraRoll;

    [SerializeField] private Image _txtGameClear2;

    [SerializeField] private NurieManager _nurieManager;
    [SerializeField] private Camera _cameraSaveImage;
    [SerializeField] private GameObject _headerUITapBlockGo;
    [SerializeField] private GameObject _gameClearEffectRootGo;

    [SerializeField] private GameObject _imageRewardGoInBrowseMode;
    
    private Image _imageBtnOk;

    /// <summary>
    /// Set from StatusManager.SelectNurieAssetNum1St in GameClearFunc and in browse mode; it keys
    /// the clear records and names the saved PNG file.
    /// </summary>
    private int _nurieNum;

    private ParticleManager _particleManager;

    /// <summary>
    /// Cleared by the share and camera-roll paths once a capture finishes and set again after a 2 s
    /// delay or when the gallery result arrives; while false those two handlers return at once.
    /// </summary>
    private bool _canBtnTouch = false;
    /// <summary>
    /// True only when GameClearFunc received a negative playTime; ShowBottomBtnFunc branches on it.
    /// </summary>
    private bool _isNurieClearImageGenMode = false;

    void Awake()
    {
        // The clear UI stays hidden until GameClearFunc shows it; Start hides it again as well.
        this._gameClearRootGo.SetActive(false);
    }

    /// <summary>
    /// Pause events only log; on resume the reward badges are re-read from DataManager through
    /// UpdateShareBtn.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            Debug.LogWarning("applicationWillResignActive or onPause");
            return;
        }

        Debug.LogWarning("applicationDidBecomeActive or onResume");

        UpdateShareBtn();
    }

    /// <summary>
    /// For each service, an unclaimed reward only refreshes its "x" count text, and a claimed one
    /// hides its badge; nothing here makes a hidden badge visible again.
    /// </summary>
    private void UpdateShareBtn()
    {
        Debug.Log("StatusManager.SelectNurieAssetNum1St : " + StatusManager.SelectNurieAssetNum1St);
        Debug.Log("DataManager.Instance.GetIsTweetCompleteQuestionFunc(StatusManager.SelectNurieAssetNum1St) : " + DataManager.Instance.GetIsTweetCompleteQuestionFunc(StatusManager.SelectNurieAssetNum1St));
        Debug.Log("DataManager.Instance.GetIsInstagramCompleteQuestionFunc(StatusManager.SelectNurieAssetNum1St) : " + DataManager.Instance.GetIsInstagramCompleteQuestionFunc(StatusManager.SelectNurieAssetNum1St));
        if (!DataManager.Instance.GetIsTweetCompleteQuestionFunc(StatusManager.SelectNurieAssetNum1St))
        {
            this._textTwitterRewardNum.text = "x" + Common.Manager.TwitterManager.Instance.RewardTweetNum;
        }
        else
        {
            this._imageTwitterRewardGo.SetActive(false);
        }
        if (!DataManager.Instance.GetIsInstagramCompleteQuestionFunc(StatusManager.SelectNurieAssetNum1St))
        {
            this._textInstagramRewardNum.text = "x" + Common.Manager.TwitterManager.Instance.RewardInstagramNum;
        }
        else
        {
            this._imageInstaRewardGo.SetActive(false);
        }
    }

    void Start()
    {
        this._isNurieClearImageGenMode = false;
        this._headerUITapBlockGo.SetActive(false);

        this._canBtnTouch = true;
        this._gameClearRootGo.SetActive(false);
        this._btnOk.onClick.AddListener(() =>
        {
            this.OnClickBtnOKFunc();
        });

        // Count texts are filled now, but both badges stay hidden until GameClearFunc shows the
        // ones whose reward is still unclaimed.
        this._textTwitterRewardNum.text = "x" + Common.Manager.TwitterManager.Instance.RewardTweetNum;
        this._imageTwitterRewardGo.SetActive(false);
        this._btnTwitter.onClick.AddListener(() =>
        {
            this.OnClickBtnShareFunc(ShareType.Twitter);
        });

        this._textInstagramRewardNum.text = "x" + Common.Manager.TwitterManager.Instance.RewardInstagramNum;
        this._imageInstaRewardGo.SetActive(false);
        this._btnInstagram.onClick.AddListener(() =>
        {
            this.OnClickBtnShareFunc(ShareType.Instagram);
        });

        this._btnCameraRoll.onClick.AddListener(() =>
        {
            this.OnClickCameraRollFunc();
        });
    }

    public void GameClearFunc(int nurieNum, float playTime)
    {
        Debug.Log("GameClearFunc playTime : " + playTime);
        // Touch input and camera panning are turned off for as long as the clear screen is up.
        this._touchInputController.enabled = false;
        this._mobileTouchCamera.enabled = false;
        this._nurieNum = StatusManager.SelectNurieAssetNum1St;
        this._headerUITapBlockGo.SetActive(true);
        // The stage is marked cleared in both modes, before the mode is chosen.
        DataManager.Instance.SetIsStageClearFunc(this._nurieNum, true);

        // Only a negative time selects image-generation mode; a playTime of 0 counts as a normal
        // clear.
        if (playTime < 0)
        {
            this._isNurieClearImageGenMode = true;
        }
        else
        {
            this._isNurieClearImageGenMode = false;
        }

        // Read in both modes, but stored and sent to the server only in the normal branch below.
        int[] colorArr = DataManager.Instance.GetBlockPartsColorNumArr(StatusManager.SelectNurieAssetNum1St);

        if (!this._isNurieClearImageGenMode)
        {
            DataManager.Instance.SetStageClearBlockPartsColorFunc(nurieNum, colorArr);

            this._gameClearRootGo.SetActive(true);
            this._btnColorRootGo.SetActive(false);
            this._btnBottomRootGo.SetActive(false);
            // Timeline: 0–1 s fade in while the scale is 0, then the scale jumps to 2; the scale
            // tween, delayed 1 s, shrinks it to 1 over 1–2 s; the fade-out, delayed 2.5 s, ends at
            // 3.5 s, which is the wait ShowBottomBtnFunc uses before revealing the share buttons.
            this._txtGameClear2.transform.localScale = Vector3.zero;
            Sequence mySequence = DOTween.Sequence();
            this._txtGameClear2.color = new Color(this._txtGameClear2.color.r, this._txtGameClear2.color.g, this._txtGameClear2.color.b, 0);
            mySequence.Append(this._txtGameClear2.DOFade(1, 1f).OnComplete(() =>
            {
                this._txtGameClear2.transform.localScale = Vector3.one * 2f;
            }));
            mySequence.Join(this._txtGameClear2.transform.DOScale(1f, 1f).SetEase(Ease.OutCubic).SetDelay(1));
            mySequence.Join(this._txtGameClear2.DOFade(0, 1f).SetEase(Ease.OutCubic).SetDelay(2.5f));
            mySequence.Play();

            // クリア時にクリアエフェクトが出ているかどうか
            DataManager.Instance.SetIsPlayClearEffectFunc(this._nurieNum, true);

            if (!DataManager.Instance.GetIsTweetCompleteQuestionFunc(StatusManager.SelectNurieAssetNum1St))
            {
                this._imageTwitterRewardGo.SetActive(true);
            }

            if (!DataManager.Instance.GetIsInstagramCompleteQuestionFunc(StatusManager.SelectNurieAssetNum1St))
            {
                this._imageInstaRewardGo.SetActive(true);
            }

            // The best time is compared with its fraction, here and in the clear-time dialog. A
            // stored best of 0 or less counts as having no record, so the first clear always sets it.
            var bestTime = DataManager.Instance.GetStageClearBestTimeFunc(this._nurieNum);
            // The previous best is kept in StatusManager before it can be overwritten below, so
            // that the clear-time dialog can compare the two.
            StatusManager.TmpStageClearTime = playTime;
            StatusManager.TmpStageClearBestTime = bestTime;

            Debug.LogWarning("_nurieNum : " + this._nurieNum);
            Debug.LogWarning("playTime : " + playTime);
            Debug.LogWarning("bestTime : " + bestTime);

            DataManager.Instance.SetStageClearTimeFunc(this._nurieNum, playTime);

            // Example: stored best 95.4 and playTime 88.2 store 88.2; playTime 100 keeps 95.4; a
            // stored best of 0 takes any playTime.
            if (bestTime <= 0)
            {
                DataManager.Instance.SetStageClearBestTimeFunc(this._nurieNum, playTime);
            }
            else
            {
                if (playTime < bestTime)
                {
                    DataManager.Instance.SetStageClearBestTimeFunc(this._nurieNum, playTime);
                }
            }

            // Started on DornelorNCMBManager's instance, so StopAllCoroutines in this object's
            // OnDisable does not stop the upload.
            DornelorNCMBManager.Instance.StartCoroutine(DornelorNCMBManager.Instance.SaveNurieDataToServerFunc(this._nurieNum, colorArr));
        }

        // Hidden in both modes; ShowBottomBtnFunc decides when they appear.
        this._btnOk.gameObject.SetActive(false);
        this._btnTwitter.gameObject.SetActive(false);
        this._btnInstagram.gameObject.SetActive(false);
        this._btnCameraRoll.gameObject.SetActive(false);

        StartCoroutine(ShowBottomBtnFunc());
    }

    /// <summary>
    /// Normal mode waits out the title animation and then reveals the share buttons;
    /// image-generation mode polls the blocks once per frame and then runs the OK path. Both end by
    /// showing the OK button with a looping pulse.
    /// </summary>
    public IEnumerator ShowBottomBtnFunc()
    {
        Debug.Log("ShowBottomBtnFunc");

        if (!this._isNurieClearImageGenMode)
        {
            yield return new WaitForSeconds(3.5f);
            this._btnTwitter.gameObject.SetActive(true);
            this._btnInstagram.gameObject.SetActive(true);
            this._btnCameraRoll.gameObject.SetActive(true);
        }
        else
        {
            this._gameClearRootGo.SetActive(true);
            this._gameClearEffectRootGo.SetActive(false);

            // 画像完成時はアニメーションが終わったらOKボタンを押す
            bool hasWhiteBlock = false;
            // Every block is checked on every frame; the loop continues while any block that has an
            // Image is still white.
            do
            {
                hasWhiteBlock = false;
                foreach (var blockGo in this._nurieManager.BlockPartsGoArr)
                {
                    Image img = blockGo.GetComponent<Image>();
                    if (img)
                    {
                        // Only an exact match with Color.white counts as white. Blocks without an
                        // Image are skipped, so an empty array or one with no Images ends the loop
                        // after one frame.
                        hasWhiteBlock |= (img.color == Color.white);
                    }
                }
                yield return null;
                Debug.Log("hasWhiteBlock : " + hasWhiteBlock);

            } while (hasWhiteBlock);

            // This captures the picture and loads SelectStage. The code below still runs straight
            // away, because the capture is a separate coroutine.
            OnClickBtnOKFunc();
        }

        this._btnOk.gameObject.SetActive(true);

        this._btnOk.DOKill(this._btnOk);
        Sequence mySequence = DOTween.Sequence();
        // One cycle is 0.75 s growing to 1.5x, 0.75 s back to 1x and a 2.5 s pause, so 4 s in all;
        // SetLoops(-1) repeats it with no end.
        mySequence.Append(this._btnOk.transform.DOScale(1.5f, 0.75f).SetEase(Ease.InBack));
        mySequence.Append(this._btnOk.transform.DOScale(1f, 0.75f).SetEase(Ease.InBack));
        mySequence.AppendInterval(2.5f);
        mySequence.SetLoops(-1);
    }

    /// <summary>
    /// Prepares the scene before a capture and records the picture as no longer being played; in
    /// browse mode it only refreshes _nurieNum.
    /// </summary>
    private void SetReadySaveClearImagePngFunc()
    {
        if (this._nurieManager.GetBrowseMode())
        {
            this._nurieNum = StatusManager.SelectNurieAssetNum1St;
            return;
        }

        this._particleManager = GameObject.Find("ParticleManager").GetComponent<ParticleManager>();
        this._particleManager.OffGameClearParticleFunc();
        // Hiding the clear UI here keeps it out of the pixels SaveClearImagePngFunc reads at end
        // of frame; that coroutine shows it again afterwards, except in browse mode.
        this._gameClearRootGo.SetActive(false);

        DataManager.Instance.SetNuriePlayingStatusFunc(this._nurieNum, (int)DataManager.NuriePlayingStatus.None);

        // The announce flag is raised only if color-edit mode was already on before this call; the
        // mode is then switched on in any case.
        if (DataManager.Instance.GetIsDspColorEditModeFunc(StatusManager.SelectNurieAssetNum1St))
        {
            StatusManager.IsShowDialogColorEditAnnounce = true;
        }
        DataManager.Instance.SetIsDspColorEditModeFunc(StatusManager.SelectNurieAssetNum1St, true);

        GameObject.Find("SoundManager").GetComponent<SoundManager>().PlayClickSeFunc();
    }

    /// <summary>
    /// Clears the recovery flag for this picture, then takes the same path as the OK button.
    /// </summary>
    public void RecoveryCompleteAndSavePngFunc()
    {
        DataManager.Instance.SetCanRecoveryNurieClearImageGenFunc(this._nurieNum, false);
        this.OnClickBtnOKFunc();
    }

    private void OnClickBtnOKFunc()
    {
        SoundManager.Instance.PlayClickSeFunc();
        SetReadySaveClearImagePngFunc();
        // The capture is scaled to 512×512, and the scene change waits until the PNG has been
        // written.
        this.StartCoroutine(this.SaveClearImagePngFunc(512, tex =>
        {
            StatusManager.Instance.OldSceneStr = StatusManager.SceneNameEnum.Game;
            StatusManager.Instance.NowSceneStr = StatusManager.SceneNameEnum.SelectStage;
            SceneManager.LoadScene("SelectStage");
        }));
    }

    public void OnClickBtnShareFunc(GameClearManager.ShareType shareType)
    {
        if (!this._canBtnTouch)
        {
            return;
        }

        Debug.LogWarning("OnClickBtnShareFunc");
        Debug.LogWarning("shareType : " + shareType);

        SoundManager.Instance.PlayClickSeFunc();
        SetReadySaveClearImagePngFunc();
        // The lock is set only after the capture ends, inside the callback, and is released 2 s
        // later whatever the share does.
        StartCoroutine(this.SaveClearImagePngFunc(1024, tex =>
        {
            this._canBtnTouch = false;
            StartCoroutine(this.DelayMethod(2f, () =>
            {
                this._canBtnTouch = true;
            }));
            // The Japanese name is used only when the language is Japanese; every other language
            // gets QNameCh.
            string nurieName = StatusManager.SelectNurieDataClass.QNameJp;
            if(StatusManager.LanguageStr != SystemLanguage.Japanese.ToString())
            {
                nurieName = StatusManager.SelectNurieDataClass.QNameCh;
            }

            // Browse mode shows the best time, and a normal clear shows the time just recorded.
            var clearTime = DataManager.Instance.GetStageClearTimeFunc(this._nurieNum);
            if (this._nurieManager.GetBrowseMode())
            {
                clearTime = DataManager.Instance.GetStageClearBestTimeFunc(this._nurieNum);
            }
            // Example: 125.7 s floors to 125, giving 2 min 5 s, so "2分05秒でクリア！" in Japanese.
            clearTime = Mathf.Floor(clearTime);
            double floorMin = System.Math.Floor(clearTime / 60);
            double floorSec = System.Math.Floor(clearTime % 60);
            string clearStr = floorMin + "分" + floorSec.ToString().PadLeft(2, '0') + "秒でクリア！";
            if (StatusManager.LanguageStr != SystemLanguage.Japanese.ToString())
            {
                // Seconds are not zero-padded here, so 125 s reads "2:5".
                clearStr = "clearTime " + floorMin + ":" + floorSec + " #Coloring puzzle";
            }
            Debug.Log("clearStr : " + clearStr);
            if(shareType == ShareType.Twitter)
            {
                Common.Manager.TwitterManager.Instance.StartCoroutine(Common.Manager.TwitterManager.Instance.TweetFunc(nurieName + "\n" + clearStr, tex));
            }
            else
            {
                UM_iNativeSharingClient sharingClient = UM_SocialService.SharingClient;
                var builder = new UM_ShareDialogBuilder();
                builder.AddImage(tex);

                // The Instagram reward is granted only when the result reports success; a failure
                // only logs.
                sharingClient.ShareToInstagram(builder, result => {
                    if (result.IsSucceeded)
                    {
                        Debug.Log("Sharing started ");
                        Common.Manager.TwitterManager.Instance.InstagramCompleteFunc();
                    }
                    else
                    {
                        Debug.Log("Failed to share: " + result.Error.FullMessage);
                    }
                });
            }
        }));
    }

    public void OnClickCameraRollFunc()
    {
        if (!this._canBtnTouch)
        {
            return;
        }

        Debug.LogWarning("OnClickCameraRollFunc");
        Debug.Log("Permission.HasUserAuthorizedPermission(Permission.ExternalStorageWrite) : " + UnityEngine.Android.Permission.HasUserAuthorizedPermission("android.permission.WRITE_EXTERNAL_STORAGE"));

        // Without the storage permission, the permission is requested and the method returns, so
        // the user must tap again once it is granted.
        if (!UnityEngine.Android.Permission.HasUserAuthorizedPermission("android.permission.WRITE_EXTERNAL_STORAGE"))
        {
            UnityEngine.Android.Permission.RequestUserPermission("android.permission.WRITE_EXTERNAL_STORAGE");
            return;
        }

        SoundManager.Instance.PlayClickSeFunc();
        SetReadySaveClearImagePngFunc();
        string nurieName = StatusManager.SelectNurieDataClass.QNameJp;
        if (StatusManager.LanguageStr != SystemLanguage.Japanese.ToString())
        {
            nurieName = StatusManager.SelectNurieDataClass.QNameCh;
        }

        // A scale of 0 keeps the capture at its native wh×wh size.
        StartCoroutine(this.SaveClearImagePngFunc(0, tex =>
        {
            // The lock is released when the save result arrives, whether it succeeded or failed.
            this._canBtnTouch = false;
            UM_Application.GalleryService.SaveImage(tex, nurieName, SaveResult);
        }));
    }

    /// <summary>
    /// 画像保存時に呼ばれるコールバック
    /// </summary>
    /// <param name="result"></param>
    private void SaveResult(SA_Result result)
    {
        if (result.IsFailed)
        {
            AN_Logger.Log("Filed:  " + result.Error.Message);
            this._canBtnTouch = true;
        }
        else
        {
            Debug.Log("Screenshot has been saved to:  " + result.IsSucceeded);

            var title = "画像保存";
            var message = "画像を保存しました。";

            // Declared before the builder so the Close lambda can reach it; it is assigned after
            // Build, hence the null check.
            UM_iUIDialog dialog = null;
            UM_NativeDialogBuilder builder = new UM_NativeDialogBuilder(title, message);
            builder.SetNegativeButton("Close", () => {
                Debug.Log("No button pressed");
                if (dialog != null)
                {
                    dialog.Hide();
                }
            });

            dialog = builder.Build();
            dialog.Show();
            this._canBtnTouch = true;
        }
    }

    /// <summary>
    /// Captures a square centred on NurieRootGo. A textureScaleNum of 0 keeps the native size, and
    /// any other value resamples to that square size. The texture is passed to the callback, then
    /// destroyed one end-of-frame later, so the callback must finish using it by then.
    /// </summary>
    private IEnumerator SaveClearImagePngFunc(int textureScaleNum, System.Action<Texture2D> action)
    {
        Debug.LogWarning("0 Screen.width : " + Screen.width);
        Debug.LogWarning("0 Screen.height : " + Screen.height);
        var nurieGO = GameObject.Find("NurieRootGo");

        // ReadPixels needs the frame to be fully rendered, which is why the read waits for end of
        // frame.
        yield return new WaitForEndOfFrame();
        var screenAspect = Screen.width * 1f / Screen.height;
        // Example: a 1080×1920 screen has an aspect of 0.5625, scaleVal ≈ 1.0016 and wh = 1081,
        // which the clamp below cuts to 1080.
        var scaleVal = 0.5633803f / screenAspect;
        Debug.LogWarning("Screen.width : " + Screen.width);
        Debug.LogWarning("Screen.height : " + Screen.height);
        Debug.Log("screenAspect : " + screenAspect);
        Debug.Log("scaleVal : " + scaleVal);

        // This is the pixel position of NurieRootGo's pivot as seen by _cameraSaveImage, and the
        // capture square is centred on it.
        Vector2 screenPos = RectTransformUtility.WorldToScreenPoint(this._cameraSaveImage, nurieGO.transform.position);
        Debug.LogWarning("screenPos : " + screenPos);

        var posY = 0;


        Debug.LogWarning("posY : " + posY);

        // The clamp keeps the side no wider than the screen, but the rect may still reach past an
        // edge when the centre is off-centre.
        int wh = (int)Mathf.Floor(Screen.width * scaleVal);
        if (wh > Screen.width)
        {
            wh = Screen.width;
        }
        // The rect is centred on the picture's screen position: it starts half of wh left of and
        // below that point.
        Rect rect = new Rect(screenPos.x - wh / 2, screenPos.y - wh / 2, wh, wh);

        Debug.LogWarning("wh : " + wh);
        Debug.LogWarning("rect : " + rect);
        Texture2D texture = new Texture2D(wh, wh);
        texture.ReadPixels(rect, 0, 0);
        texture.Apply();
        
        // Point resampling changes the texture's size in place; the second Apply then uploads the
        // result.
        if (textureScaleNum != 0)
        {
            TextureScale.Point(texture, textureScaleNum, textureScaleNum);
        }
        texture.Apply();

        byte[] pngData = texture.EncodeToPNG();

        // One file per picture number, so a new capture of the same picture overwrites the earlier
        // PNG.
        string fileName = "nurieClearImg" + this._nurieNum + ".png";

        // Save to a file
        string filePath = Application.persistentDataPath + "/" + fileName;

        System.IO.File.WriteAllBytes(filePath, pngData);
        Debug.Log("path : " + filePath);

        // Wait for screen rendering to complete
        yield return new WaitForEndOfFrame();

        // A null callback is allowed; the PNG is still written.
        if (action != null)
        {
            action(texture);
        }

        yield return new WaitForEndOfFrame();

        Destroy(texture);
        // This undoes the hiding done by SetReadySaveClearImagePngFunc, which browse mode skips.
        if (!this._nurieManager.GetBrowseMode())
        {
            this._gameClearRootGo.SetActive(true);
        }
    }

    /// <summary>
    /// Runs action once, after waitTime seconds of scaled time.
    /// </summary>
    private IEnumerator DelayMethod(float waitTime, System.Action action)
    {
        yield return new WaitForSeconds(waitTime);
        action();
    }

    /// <summary>
    /// Refreshes both reward badges, then hides the browse-mode reward object if one has been set.
    /// </summary>
    public void CompleteTweetRewardFunc()
    {
        this.UpdateShareBtn();

        // Unity's overloaded bool check also treats a destroyed object as absent.
        if(this._imageRewardGoInBrowseMode)
        {
            this._imageRewardGoInBrowseMode.SetActive(false);
        }
    }

    /// <summary>
    /// Passes in the reward object that CompleteTweetRewardFunc hides in browse mode, replacing the
    /// serialized one.
    /// </summary>
    public void SetRewardGoInBrowserModeFunc(GameObject go)
    {
        this._imageRewardGoInBrowseMode = go;
    }

    /// <summary>
    /// Stops every coroutine started on this object, including a capture in progress, whose
    /// callback then never runs.
    /// </summary>
    private void OnDisable()
    {
        this.StopAllCoroutines();
    }
}
