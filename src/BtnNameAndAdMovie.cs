/*
 * Shows a reward-ad button for ink, and swaps it for a name image once the showed count reaches
 * the limit. Start runs InitFunc. InitFunc waits for StatusManager and AdMovieManager to
 * initialize, reads the count, and clears it when the last play was before today. It then either
 * wires the ad click or disables the button and starts SetSpriteNurieNameFunc. That coroutine
 * starts LoadAssetBundle, which builds URI and starts DownloadAssetBundle, and it sets the sprite
 * once _loadedAssetBundleData is filled. After each ad, the callback reruns InitFunc, and
 * OnDisable unloads the bundle.
 */
using System;
using System.Collections;
using BestHTTP;
using Common.Manager;
using UnityEngine;
using UnityEngine.UI;

public class BtnNameAndAdMovie : MonoBehaviour
{

    [SerializeField] Sprite _spriteClearStateBg;

    [SerializeField] Sprite _spriteBtnAdMovie;

    [SerializeField] Image _imageBtnAdMovie;

    [SerializeField] Image _imageNurieName;

    [SerializeField] Button _btnAdMovie;

    /// <summary>
    /// Set by LoadAssetBundle and read by DownloadAssetBundle and every retry of it, so it must be
    /// set before the first download starts.
    /// </summary>
    Uri URI;

    /// <summary>
    /// Filled only after a successful download and bundle load; SetSpriteNurieNameFunc polls it for
    /// a non-null value, and OnDisable unloads it.
    /// </summary>
    AssetBundle _loadedAssetBundleData;

    void Start ()
    {
        StartCoroutine (InitFunc (AdMovieManager.AdMovieType.AddInk));
    }

    IEnumerator InitFunc (AdMovieManager.AdMovieType adMovieType)
    {
        Debug.Log ("1 BtnClearStatusAndAdMovie");
        // Each loop yields one frame until its condition holds; the order matters because the
        // later loops and calls dereference AdMovieManager.Instance.
        while (!StatusManager.IsInit) {
            yield return null;
        }

        Debug.Log ("2 BtnClearStatusAndAdMovie");
        while (!AdMovieManager.Instance) {
            yield return null;
        }

        Debug.Log ("3 BtnClearStatusAndAdMovie");

        while (!AdMovieManager.Instance.IsInit) {
            yield return null;
        }

        Debug.Log ("4 BtnClearStatusAndAdMovie");

        // Only AddInk sets this storage key, which is the count reset further down.
        string keyStr = "";
        if (adMovieType == AdMovieManager.AdMovieType.AddInk) {
            keyStr = "CntRewordAdMovieInk";
        }

        int showAdMovieCnt = AdMovieManager.Instance.GetCntShowedRewordAdMovieFunc (AdMovieManager.AdMovieType.AddInk);
        Debug.Log ("1 showAdMovieCnt : " + showAdMovieCnt);
        // The date reset is checked only when the count is 3 or more; lower counts go straight to
        // the limit check.
        if (showAdMovieCnt > 2) {
            DateTime lastPlayAdMovieDateTime = DataManager.Instance.GetLastShowRewordAdMovieDateFunc (AdMovieManager.Instance.ConvertAdMovieTypeToStrFunc (adMovieType));
            // Waits for the time, so the limit check below sees a reset count.
            yield return StartCoroutine (TimeCheckManager.Instance.GetNowTimeFunc ((DateTime nowTime) => {
                // Truncates now to midnight: with the last play yesterday at 21:00 and now today
                // at 08:00, today 00:00 is later than the last play, so both the local and stored
                // counts go to 0.
                if (new DateTime (nowTime.Year, nowTime.Month, nowTime.Day, 0, 0, 0) > lastPlayAdMovieDateTime) {
                    showAdMovieCnt = 0;
                    DataManager.Instance.SetCntNumFunc (keyStr, 0);
                }
            }));
        }

        Debug.Log ("2 showAdMovieCnt : " + showAdMovieCnt);
        // Clearing first keeps listeners from stacking, since ReInitFunc reruns this method after
        // every ad.
        _btnAdMovie.onClick.RemoveAllListeners ();
        // For example, with MaxShowAdMovieCnt 3, a count of 2 enables the button and a count of 3
        // takes the disabled branch.
        if (showAdMovieCnt < AdMovieManager.Instance.MaxShowAdMovieCnt) {
            _imageBtnAdMovie.sprite = _spriteBtnAdMovie;
            _btnAdMovie.enabled = true;
            _btnAdMovie.onClick.AddListener (() => {
                Debug.Log ("_btnAdMovie");
                SoundManager.Instance.PlayClickSeFunc ();
                AdMovieManager.Instance.ShowAdMovieFunc (AdMovieManager.AdMovieType.AddInk, 1, () => {
                    ReInitFunc (adMovieType);
                });
            });
        } else {
            _imageBtnAdMovie.sprite = _spriteClearStateBg;
            // Stops the other coroutines on this component, such as an earlier init or download,
            // before the name load starts.
            StopAllCoroutines ();
            StartCoroutine (SetSpriteNurieNameFunc ());
            _btnAdMovie.enabled = false;
            _btnAdMovie.onClick.RemoveAllListeners ();
        }
        // Runs after either sprite is set, so the image takes that sprite's pixel size.
        _imageBtnAdMovie.SetNativeSize ();
    }

    void ReInitFunc (AdMovieManager.AdMovieType adMovieType)
    {
        StartCoroutine (InitFunc (adMovieType));
    }

    IEnumerator SetSpriteNurieNameFunc ()
    {
        // A load starts only when no bundle is held; the loop then waits for it to finish.
        if (!_loadedAssetBundleData) {
            StartCoroutine (LoadAssetBundle ());
        }

        while (!_loadedAssetBundleData) {
            yield return null;
        }

        string strLocalizeName = StatusManager.Instance.GetLocalizeNameFunc ();
        // The key matches the bundle name in LoadAssetBundle: asset number 5 with localize name
        // "en" gives "textgamenuriename5_en".
        string nameStr = "textgamenuriename" + StatusManager.SelectNurieAssetNum1St + "_" + strLocalizeName;
        _imageNurieName.sprite = _loadedAssetBundleData.LoadAsset<Sprite> (nameStr);
        _imageNurieName.SetNativeSize ();
    }

    public IEnumerator LoadAssetBundle ()
    {
        yield return null;
        string serverBaseNurieStr = "";
        serverBaseNurieStr = StatusManager.ServerBaseNurieURL + StatusManager.ServerDir + "/Android";
        string strLocalizeName = StatusManager.Instance.GetLocalizeNameFunc ();
        // The path uses the localize name as a folder and the same asset name that
        // SetSpriteNurieNameFunc looks up inside the bundle.
        URI = new Uri (serverBaseNurieStr + "/game/gamenuriename/" + strLocalizeName + "/textgamenuriename" + StatusManager.SelectNurieAssetNum1St + "_" + strLocalizeName);
        Debug.Log ("URI : " + URI);
        StartCoroutine (DownloadAssetBundle ());
    }

    IEnumerator DownloadAssetBundle (int retryCnt = 0)
    {
        // States before Finished mean the request is still pending, so this polls every 0.1 s
        // until it ends in Finished, an error, an abort or a timeout.
        HTTPRequest request = new HTTPRequest (URI).Send ();
        while (request.State < HTTPRequestStates.Finished) {
            yield return new WaitForSeconds (0.1f);
        }

        switch (request.State) {
        case HTTPRequestStates.Finished:

            if (request.Response.IsSuccess) {
                Debug.LogWarning (string.Format ("AssetBundle downloaded! Loaded from local cache: {0}", request.Response.IsFromCache.ToString ()));

                // Builds the bundle from the downloaded bytes asynchronously; the field is
                // assigned only after that completes, which ends the wait in
                // SetSpriteNurieNameFunc.
                AssetBundleCreateRequest createRequest = AssetBundle.LoadFromMemoryAsync (request.Response.Data);
                yield return createRequest;
                _loadedAssetBundleData = createRequest.assetBundle;
            } else {
                Debug.LogWarning (string.Format ("Request finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}",
                    request.Response.StatusCode,
                    request.Response.Message,
                    request.Response.DataAsText));
                // A server error response retries after a second, at most 3 times. After that, as
                // after the other failure states, SetSpriteNurieNameFunc keeps waiting.
                if (retryCnt < 3) {
                    yield return new WaitForSeconds (1f);
                    StartCoroutine (DownloadAssetBundle (retryCnt + 1));
                }
            }
            break;

        // These failure states only log; only the server-error branch above retries.
        case HTTPRequestStates.Error:
            Debug.LogError ("Request Finished with Error! " + (request.Exception != null ? (request.Exception.Message + "\n" + request.Exception.StackTrace) : "No Exception"));
            break;

        case HTTPRequestStates.Aborted:
            Debug.LogWarning ("Request Aborted!");
            break;

        case HTTPRequestStates.ConnectionTimedOut:
            Debug.LogError ("Connection Timed Out!");
            break;

        case HTTPRequestStates.TimedOut:
            Debug.LogError ("Processing the request Timed Out!");
            break;
        }
    }

    void OnDisable ()
    {
        if (_loadedAssetBundleData) {
            // Unload(false) frees the bundle but keeps assets already loaded from it, such as the
            // name sprite in use.
            _loadedAssetBundleData.Unload (false);
        }
        StopAllCoroutines ();
    }
}
