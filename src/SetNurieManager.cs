/*
 * Builds a coloring picture from an asset bundle and a downloaded palette. InitFunc, a coroutine,
 * gets the NurieManager and NurieColorManager on the same GameObject, instantiates the selected
 * picture prefab and hands it to NurieManager. It then requests a text file and yields each frame
 * until the download callback has stored a non-empty body, then parses that body into the palette
 * array. On failure the callback shows the common dialog instead of storing anything, and the loop
 * keeps yielding.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BestHTTP;
using UnityEngine;

public class SetNurieManager : MonoBehaviour
{
    [SerializeField] private Camera _nurieCamera;
    [SerializeField] private Canvas _canvasNurie;
    [SerializeField] private Transform _nurieParentGo;
    [SerializeField] private BlockPartsManager _blockPartsManager;
    [SerializeField] private GameObject _targetWL;
    [SerializeField] private GameObject _targetWR;
    private NurieManager _nurieManager;
    private NurieColorManager _nurieColorManager;
    private AssetBundle _assetBundle;
    private string _colorTextFile;
    /// <summary>
    /// Run it with StartCoroutine. The bundle must hold a GameObject named "nurie&lt;N&gt;Go" for
    /// the selected number N.
    /// </summary>
    public IEnumerator InitFunc(AssetBundle assetBundle)
    {
        yield return null;

        // Times only the prefab setup; the logged seconds exclude the download.
        var start = DateTime.Now;
        _assetBundle = assetBundle;
        _nurieManager = this.GetComponent<NurieManager>();
        _nurieColorManager = this.GetComponent<NurieColorManager>();

        SetNurieGoFunc();

        Debug.Log("SetNurieManager elapse asset bundle load time : " + (DateTime.Now - start).TotalSeconds);

        // Base URL and ServerDir are joined with no separator added; with selection 3 the path
        // ends in "/json/game/nurie/nuriePuzzleColor3.txt".
        var path = StatusManager.ServerBaseNurieURL + StatusManager.ServerDir + "/json/game/nurie/nuriePuzzleColor" + StatusManager.SelectNurieAssetNum1St + ".txt";
        Debug.Log("path : " + path);

        // The callback only sets _colorTextFile, so the next line polls that field once per frame.
        new HTTPRequest(new System.Uri(path), (originalRequest, response) => ColorTextFileDownloaded(originalRequest, response)) { Tag = this.tag }.Send();
        while (String.IsNullOrEmpty(_colorTextFile)) yield return null;
        SetColorArrFunc();

        
    }

    /// <summary>
    /// Places the two frames, parents and resets the picture root, logs the big frame's screen
    /// extent, then registers the root with NurieManager.
    /// </summary>
    private void SetNurieGoFunc()
    {
        //左右のワク
        _targetWL.transform.localPosition = new Vector3(-320, 200, 0);
        _targetWR.transform.localPosition = new Vector3(320, 200, 0);
        
        // With selection 3 this loads "nurie3Go", and the object searched below is
        // "nurie3_wakuBig".
        var goName = "nurie" + StatusManager.SelectNurieAssetNum1St + "Go";
        GameObject nurieRootGo = Instantiate(_assetBundle.LoadAsset<GameObject>(goName));
        // SetParent keeps the world position by default, so local position and scale are reset
        // right after.
        nurieRootGo.transform.SetParent(_nurieParentGo);
        nurieRootGo.transform.localPosition = Vector3.zero;
        nurieRootGo.transform.localScale = Vector3.one;
        nurieRootGo.name = "NurieRootGo";

        nurieRootGo.AddComponent<RectTransform>().sizeDelta = new Vector2(2048,2048);
        
        // Searches active objects by name; if none matches, target is null and the next line
        // throws.
        var target = GameObject.Find("nurie" + StatusManager.SelectNurieAssetNum1St + "_wakuBig");

        RectTransform rt = target.GetComponent<RectTransform>();

        Vector3[] corners = new Vector3[4];
        
        // Corners come bottom-left, top-left, top-right, bottom-right, so indices 0 and 2 are
        // opposite corners.
        rt.GetWorldCorners(corners);
        Debug.Log("World Corners");
        for (var i = 0; i < 4; i++)
        {
            Debug.LogWarning("World Corner " + i + " : " + corners[i]);
            Debug.LogWarning("World WorldToScreenPoint " + i + " : " + _nurieCamera.WorldToScreenPoint(corners[i]));
        }
        // Example: width 1080 with corner screen x of 40 and 1040 gives 1080 / 1080 = 1. The value
        // is only logged.
        var scaleNum = Screen.width / (Mathf.Abs(_nurieCamera.WorldToScreenPoint(corners[0]).x) + Mathf.Abs(_nurieCamera.WorldToScreenPoint(corners[2]).x));
        Debug.Log("scaleNum : " + scaleNum);
        
        
        var a = _nurieCamera.ScreenToWorldPoint(Vector3.one * 2048);
        Debug.LogWarning("a : " + a);

        _nurieManager.NurieRootGo = nurieRootGo;
        // Sets the layer on the root only; its children keep their own layers.
        nurieRootGo.layer = LayerMask.NameToLayer("Nurie");
    }

    /// <summary>
    /// One palette entry per line, each "r,g,b" in 0 to 255; empty lines (e.g. after a final
    /// newline) are skipped. Every other line needs three numbers or the parse throws. For example,
    /// "255,128,0" becomes (1, 0.502, 0, 1).
    /// </summary>
    private void SetColorArrFunc()
    {
        var colorDataText = _colorTextFile;
        // Rows split on '\n' alone; a trailing '\r' counts as trailing white space when the number
        // is parsed.
        var colorRows = colorDataText.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        Debug.Log("colorDataText : " + colorDataText);
        var newColorArr = new Color[colorRows.Length];
        for (var i = 0; i < colorRows.Length; i++)
        {
            var colors = colorRows[i].Split(',');
            newColorArr[i] = new Color(System.Convert.ToSingle(colors[0])/255f, System.Convert.ToSingle(colors[1])/255f, System.Convert.ToSingle(colors[2])/255f, 1f);
        }
        _nurieColorManager.NurieColorArr = newColorArr;
    }
    
    /// <summary>
    /// Stores the body only on a finished, successful response with a body. Every other handled
    /// case shows the common dialog with a message starting "nurieColors". States not listed are
    /// ignored.
    /// </summary>
    void ColorTextFileDownloaded(HTTPRequest req, HTTPResponse resp)
    {
        var errorStr = "";
        var errorMainStr = "nurieColors";
        switch (req.State)
        {
                // The request finished without any problem.
            case HTTPRequestStates.Finished:
                // A success with an empty body falls to the error branch, because InitFunc waits
                // for a non-empty string.
                if (resp.IsSuccess && !string.IsNullOrEmpty(resp.DataAsText))
                {
                    _colorTextFile = resp.DataAsText;
                }
                else
                {
                    Debug.Log("req : " + req.Uri);
                    Debug.LogWarning(string.Format("Request finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}",
                        resp.StatusCode,
                        resp.Message,
                        resp.DataAsText));
                    errorStr = errorMainStr + " json load error. StatusCode : ";
                    StatusManager.Instance.ShowCommonDialogFunc(errorStr, true);
                }
                break;

                // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
            case HTTPRequestStates.Error:
                Debug.LogError("Request Finished with Error! " + (req.Exception != null ? (req.Exception.Message + "\n" + req.Exception.StackTrace) : "No Exception"));
                errorStr = errorMainStr + " load error.\n";
                StatusManager.Instance.ShowCommonDialogFunc(errorStr, true);
                break;

                // The request aborted, initiated by the user.
            case HTTPRequestStates.Aborted:
                Debug.LogWarning("Request Aborted!");
                errorStr = errorMainStr + " Request Aborted!";
                StatusManager.Instance.ShowCommonDialogFunc(errorStr, true);
                break;

                // Connecting to the server is timed out.
            case HTTPRequestStates.ConnectionTimedOut:
                Debug.LogError("Connection Timed Out!");
                errorStr = errorMainStr + "Connection Timed Out!";
                StatusManager.Instance.ShowCommonDialogFunc(errorStr, true);
                break;

                // The request didn't finish in the given time.
            case HTTPRequestStates.TimedOut:
                Debug.LogError("Processing the request Timed Out!");
                errorStr = errorMainStr + "Processing the request Timed Out!";
                StatusManager.Instance.ShowCommonDialogFunc(errorStr, true);
                break;
        }

    }
}
