/*
 * Keeps a single persistent manager that builds server URIs for stage-select asset bundles and
 * loads them, reusing bytes stored in DataManager before going to the network. Its state is the
 * static Instance and the static bundle arrays, which InitFunc only shapes, with every slot left
 * null. InitFunc reads the lengths of StatusManager's per-gallery data arrays, so those must be
 * filled before it runs. The three URI builders all start from GetPlatformStr. DownloadAssetBundle
 * turns a URI into a bundle, passes it to the callback, and retries a failing download by calling
 * itself again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using BestHTTP;

public class AssetBundleDownloadManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake by the copy that survives the duplicate check.
    /// </summary>
    public static AssetBundleDownloadManager Instance;

    /// <summary>
    /// Indexed as [gallery number][row][entry], the same shape as the matching StatusManager
    /// gallery data array. Slots stay null until other code stores loaded bundles in them.
    /// </summary>
    public static AssetBundle[][][] NurieImageLoadedAssetBundleDataArr;
    public static AssetBundle[][][] NurieNameLoadedAssetBundleDataArr;
    public static AssetBundle[] GalleryBtnLoadedAssetBundleData;

    void Awake()
    {
        // FindObjectsOfType counts this object too, so a count above 1 means a manager already
        // exists. The newcomer removes its own GameObject at once and returns before it can
        // overwrite Instance.
        if (FindObjectsOfType(typeof(AssetBundleDownloadManager)).Length > 1)
        {
            DestroyImmediate(this.gameObject);
            return;
        }

        Instance = this;
        // Keeps the surviving manager and its static arrays alive across scene loads.
        DontDestroyOnLoad(this.gameObject);
    }

    void Start()
    {

    }

    /// <summary>
    /// Run as a coroutine. It waits one frame, then allocates both jagged arrays. Calling it again
    /// replaces them with fresh, empty arrays.
    /// </summary>
    public IEnumerator InitFunc()
    {
        yield return null;

        // The outer length is the number of gallery enum names, so the value from
        // ConvertGalleryTypeToNumFunc must fall within 0 to count - 1 to be a valid index.
        NurieImageLoadedAssetBundleDataArr = new AssetBundle[Enum.GetNames(typeof(StatusManager.GalleryNameEnum)).Length][][];
        NurieNameLoadedAssetBundleDataArr = new AssetBundle[Enum.GetNames(typeof(StatusManager.GalleryNameEnum)).Length][][];

        foreach (StatusManager.GalleryNameEnum enumData in Enum.GetValues(typeof(StatusManager.GalleryNameEnum)))
        {
            //  ギャラリー別の画像を設定する
            int galleryNum = StatusManager.Instance.ConvertGalleryTypeToNumFunc(enumData);

            // The four branches differ only in the source array. For example, if the Normal data
            // has rows of lengths 4, 4 and 2, its slot becomes an array of 3 rows holding 4, 4 and
            // 2 null entries. A gallery value that matches no branch keeps a null slot.
            if (enumData == StatusManager.GalleryNameEnum.Normal)
            {
                NurieImageLoadedAssetBundleDataArr[galleryNum] = new AssetBundle[StatusManager.NurieByNormalGalleryDataArr.Length][];
                NurieNameLoadedAssetBundleDataArr[galleryNum] = new AssetBundle[StatusManager.NurieByNormalGalleryDataArr.Length][];

                for (int i = 0; i < NurieImageLoadedAssetBundleDataArr[galleryNum].Length; i++)
                {
                    NurieImageLoadedAssetBundleDataArr[galleryNum][i] = new AssetBundle[StatusManager.NurieByNormalGalleryDataArr[i].Length];
                    NurieNameLoadedAssetBundleDataArr[galleryNum][i] = new AssetBundle[StatusManager.NurieByNormalGalleryDataArr[i].Length];
                }
            }
            else if (enumData == StatusManager.GalleryNameEnum.Special)
            {
                NurieImageLoadedAssetBundleDataArr[galleryNum] = new AssetBundle[StatusManager.NurieBySpecialGalleryDataArr.Length][];
                NurieNameLoadedAssetBundleDataArr[galleryNum] = new AssetBundle[StatusManager.NurieBySpecialGalleryDataArr.Length][];

                for (int i = 0; i < NurieImageLoadedAssetBundleDataArr[galleryNum].Length; i++)
                {
                    NurieImageLoadedAssetBundleDataArr[galleryNum][i] = new AssetBundle[StatusManager.NurieBySpecialGalleryDataArr[i].Length];
                    NurieNameLoadedAssetBundleDataArr[galleryNum][i] = new AssetBundle[StatusManager.NurieBySpecialGalleryDataArr[i].Length];
                }
            }
            else if (enumData == StatusManager.GalleryNameEnum.Premium)
            {
                NurieImageLoadedAssetBundleDataArr[galleryNum] = new AssetBundle[StatusManager.NurieByPremiumGalleryDataArr.Length][];
                NurieNameLoadedAssetBundleDataArr[galleryNum] = new AssetBundle[StatusManager.NurieByPremiumGalleryDataArr.Length][];

                for (int i = 0; i < NurieImageLoadedAssetBundleDataArr[galleryNum].Length; i++)
                {
                    NurieImageLoadedAssetBundleDataArr[galleryNum][i] = new AssetBundle[StatusManager.NurieByPremiumGalleryDataArr[i].Length];
                    NurieNameLoadedAssetBundleDataArr[galleryNum][i] = new AssetBundle[StatusManager.NurieByPremiumGalleryDataArr[i].Length];
                }
            }
            else if (enumData == StatusManager.GalleryNameEnum.Collaboration)
            {
                NurieImageLoadedAssetBundleDataArr[galleryNum] = new AssetBundle[StatusManager.NurieByCollaborationGalleryDataArr.Length][];
                NurieNameLoadedAssetBundleDataArr[galleryNum] = new AssetBundle[StatusManager.NurieByCollaborationGalleryDataArr.Length][];

                for (int i = 0; i < NurieImageLoadedAssetBundleDataArr[galleryNum].Length; i++)
                {
                    NurieImageLoadedAssetBundleDataArr[galleryNum][i] = new AssetBundle[StatusManager.NurieByCollaborationGalleryDataArr[i].Length];
                    NurieNameLoadedAssetBundleDataArr[galleryNum][i] = new AssetBundle[StatusManager.NurieByCollaborationGalleryDataArr[i].Length];
                }
            }
        }
    }

    /// <summary>
    /// With nurieNum "12", the URI is the platform base followed by
    /// "/selectstage/wakuimage/nurie12_waku".
    /// </summary>
    public Uri GetNurieWakuUriFunc(string nurieNum)
    {
        string platformStr = GetPlatformStr();

        return new Uri(platformStr + "/selectstage/wakuimage/nurie" + nurieNum + "_waku");
    }

    /// <summary>
    /// Unlike the frame URI, this one puts the localization name in the path as well as the number.
    /// </summary>
    public Uri GetNurieNameUriFunc(string nurieNum)
    {
        string localizeName = StatusManager.Instance.GetLocalizeNameFunc();
        string platformStr = GetPlatformStr();

        return new Uri(platformStr + "/selectstage/nuriename/" + localizeName + "/textnuriename" + nurieNum);
    }

    public Uri GetGalleryBtnUriFunc(string galleryTypeStr, string galleryNum)
    {
        string localizeName = StatusManager.Instance.GetLocalizeNameFunc();
        string platformStr = GetPlatformStr();

        // The type and the localization name each appear twice. With type "T", number "1" and
        // localization "L", the tail is "/btngallery/T/L/btngalleryT1_L".
        return new Uri(platformStr + "/selectstage/btngallery/" + galleryTypeStr + "/" + localizeName + "/btngallery" + galleryTypeStr + galleryNum + "_" + localizeName);
    }

    private string GetPlatformStr()
    {
        // The platform segment is always "/Android", whatever platform the app runs on.
        return StatusManager.ServerBaseNurieURL + StatusManager.ServerDir + "/Android";
    }

    /// <summary>
    /// Looks in the local DataManager store first and only downloads when nothing is stored for
    /// this exact URI string. A failed download gives action null.
    /// </summary>
    public IEnumerator DownloadAssetBundle(Uri uri, Action<AssetBundle> action, int retryCnt = 0)
    {
        // The full URI string is the store key, and it is the same key used when a download is
        // saved, so a later call for the same URI skips the network.
        byte[] byteData = DataManager.Instance.GetAssetBundleFunc(uri.ToString());

        // Bytes found in the store are turned into a bundle asynchronously, and no request is
        // sent.
        if (byteData != null)
        {
            AssetBundleCreateRequest localReq = AssetBundle.LoadFromMemoryAsync(byteData);
            yield return localReq;

            action(localReq.assetBundle);
            yield break;
        }

        HTTPRequest request = new HTTPRequest(uri).Send();

        // Polls about every millisecond, at most once per frame, until the state reaches Finished
        // or a later value. This relies on every terminal state sorting at or after Finished in
        // the enum.
        while (request.State < HTTPRequestStates.Finished)
        {
            yield return new WaitForSeconds(0.001f);
        }

        switch (request.State)
        {
            // The request finished without any problem.
            case HTTPRequestStates.Finished:
                if (request.Response.IsSuccess)
                {
                    request.Response.IsFromCache.ToString();

                    AssetBundleCreateRequest localReq = AssetBundle.LoadFromMemoryAsync(request.Response.Data);
                    yield return localReq;

                    // The bytes are saved to DataManager only when a callback was given, so a
                    // download with no callback leaves nothing stored.
                    if (action != null)
                    {
                        DataManager.Instance.SetAssetBundleFunc(request.Response.Data, uri.ToString());
                        action(localReq.assetBundle);
                    }
                }
                else
                {
                    string logWarning = string.Format("Request finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}", request.Response.StatusCode, request.Response.Message, request.Response.DataAsText);
                    Debug.LogWarning("retry --------------");
                    Debug.LogWarning("uri : " + uri);
                    Debug.LogWarning(logWarning);

                    // A server error response retries the same URI up to 3 times, a second apart.
                    if (retryCnt < 3)
                    {
                        yield return new WaitForSeconds(1f);
                        // The retry is a fresh call, so it checks the store again before
                        // downloading. The first call passes 0, and retries run with 1, 2 and 3.
                        // The call running with 3 gives the callback null, so there are at most
                        // four attempts.
                        yield return StartCoroutine(DownloadAssetBundle(uri, action, retryCnt + 1));
                    }
                    else if (action != null)
                    {
                        action(null);
                    }
                }
                break;

            // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
            case HTTPRequestStates.Error:
                // Exception can be null here, so the message falls back to "No Exception".
                string logError = "Request Finished with Error! " + (request.Exception != null ? (request.Exception.Message + "\n" + request.Exception.StackTrace) : "No Exception");
                Debug.LogError("uri : " + uri);
                Debug.LogError(logError);
                break;

            // The request aborted, initiated by the user.
            case HTTPRequestStates.Aborted:
                Debug.LogWarning("Request Aborted!");
                break;

            // Connecting to the server is timed out.
            case HTTPRequestStates.ConnectionTimedOut:
                Debug.LogError("Connection Timed Out!");
                break;

            // The request didn't finished in the given time.
            case HTTPRequestStates.TimedOut:
                Debug.LogError("Processing the request Timed Out!");
                break;
        }

        // A Finished request has already been handled in the switch, either by success, by a retry
        // or by null. Only Error, Aborted and the two timeout states reach this line, and each of
        // them gives the callback null after logging.
        if (request.State != HTTPRequestStates.Finished && action != null)
        {
            action(null);
        }
    }
}
