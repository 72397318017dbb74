/*
 * Fills one list button with a numbered nurie picture and its label, and sends the player to the
 * game scene with that number when the button is clicked. Start derives the number from the
 * button's sibling position and a gallery number parsed from an ancestor's name. The picture comes
 * from DataManager's saved sprite if there is one, otherwise from an HTTP download whose callback
 * shows and saves it. _galleryNum and _nurieNum are shared by the load, the callback and the click
 * handler.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using BestHTTP;

public class BtnContent : MonoBehaviour
{

    [SerializeField]
    private Image _imageNurie;

    [SerializeField]
    private Text _textNurieName;

    private HTTPRequest _request;

    /// <summary>
    /// Both stay -1 until InitFunc runs; the cache path and the click handler read them.
    /// </summary>
    private int _nurieNum = -1;
    private int _galleryNum = -1;


    // Start is called before the first frame update
    void Start()
    {
        // Sibling indices start at 0, so the first child gets 1.
        StartCoroutine(InitFunc(transform.GetSiblingIndex() + 1));
    }

    private void OnEnable()
    {
    }


    public IEnumerator InitFunc(int nurieNum)
    {

        _imageNurie.sprite = null;

        // The fourth ancestor must be named GalleryNum followed by an integer, or Convert.ToInt32
        // below throws.
        Debug.Log("transform.parent.parent.parent.parent.name : " + this.transform.parent.parent.parent.parent.name);
        // this.transform.parent.parent.parentをGalleryNum1の文字列置き換えをして、Convert.ToInt32で数値にする。
        int tmpInt = Convert.ToInt32(this.transform.parent.parent.parent.parent.name.Replace("GalleryNum", ""));
        _galleryNum = tmpInt;
        // Each gallery holds ten slots: child index 2 (nurieNum 3) under GalleryNum3 gives 3 + (3
        // - 1) * 10 = 23.
        nurieNum = nurieNum + (tmpInt - 1) * 10;
        // The fields are set before the load, since the cache path and the download callback build
        // from them.
        _nurieNum = nurieNum;


        string spName = $"nurie{nurieNum}_waku";
        string path = StatusManager.ServerBaseNurieURL + StatusManager.ServerDir
            + "/selectstage/gallery" + tmpInt + "/nurie" + nurieNum + "_waku.png";
        LoadTextureImageFunc(path, spName);

        // サーバから画像を持ってくる処理

        _textNurieName.text = "nurie_" + nurieNum;

        // ボタンに関数を紐づける。
        Button[] myArr = new Button[2];
        // The picture and the label both need a Button component.
        myArr[0] = _imageNurie.GetComponent<Button>();
        myArr[1] = _textNurieName.GetComponent<Button>();
        for (int i = 0; i < myArr.Length; i++)
        {
            Button myBtn = myArr[i];
            // Clearing first keeps a repeated InitFunc from stacking handlers, so one click
            // changes scene once.
            myBtn.onClick.RemoveAllListeners();
            myBtn.onClick.AddListener(() => { BtnChangeSceneForGameFunc(); });
        }

        yield return null;
    }


    private void LoadTextureImageFunc(string path, string tag)
    {
        // A reused button aborts the previous picture's pending download, so its response is
        // neither shown nor saved under this picture's path.
        if (_request != null)
        {
            _request.Abort();
        }

        string spFileNamePath = "gallery" + _galleryNum + "/nurie" + _nurieNum;
        string spFileFolderPath = DataManager.PathGameDataRoot + DataManager.PathCache + DataManager.PathSelectStage + spFileNamePath;
        // 保存されているか確認処理
        Sprite mySpWaku = DataManager.Instance.GetSpriteFunc(spFileNamePath, spFileFolderPath);
        // A saved sprite skips the network entirely; a request is made only on a cache miss.
        if (mySpWaku)
        {
            _imageNurie.sprite = mySpWaku;
        }
        else
        {
            Debug.Log("LoadTextureImageFunc path : " + path);
            _request = new HTTPRequest(new System.Uri(path), TextureDownloaded);
            _request.Tag = tag;
            _request.Send();
        }
    }

    void TextureDownloaded(HTTPRequest req, HTTPResponse resp)
    {
        // Only a Finished state with a success status shows and saves the picture; every other
        // outcome is only logged.
        switch (req.State)
        {
            // The request finished without any problem.
            case HTTPRequestStates.Finished:
                if (resp.IsSuccess)
                {
                    // The sprite covers the whole texture with a centred pivot, and it is saved
                    // under the same gallery/nurie path that LoadTextureImageFunc checks, so the
                    // next load finds it.
                    Texture2D tmpTex = resp.DataAsTexture2D;
                    string spFileNamePath = "gallery" + _galleryNum + "/nurie" + _nurieNum;
                    // sprite化して、表示する。
                    _imageNurie.sprite = Sprite.Create(tmpTex, new Rect(0, 0, tmpTex.width, tmpTex.height), Vector2.one * 0.5f);
                    // Spriteをセーブする
                    string spFileFolderPath = DataManager.PathGameDataRoot + DataManager.PathCache + DataManager.PathSelectStage + "gallery" + _galleryNum + "/nurie" + _nurieNum;
                    DataManager.Instance.SaveSpriteFunc(spFileNamePath, _imageNurie.sprite, spFileFolderPath);
                }
                else
                {
                    UnityEngine.Debug.LogWarning(string.Format("Request finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}",
                        resp.StatusCode,
                        resp.Message,
                        resp.DataAsText));
                }
                break;

            // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
            case HTTPRequestStates.Error:
                UnityEngine.Debug.LogError("Request Finished with Error! " + (req.Exception != null ? (req.Exception.Message + "\n" + req.Exception.StackTrace) : "No Exception"));
                break;

            // The request aborted, initiated by the user.
            case HTTPRequestStates.Aborted:
                UnityEngine.Debug.LogWarning("Request Aborted!");
                break;

            // Connecting to the server timed out.
            case HTTPRequestStates.ConnectionTimedOut:
                UnityEngine.Debug.LogError("Connection Timed Out!");
                break;

            // The request didn't finished in the given time.
            case HTTPRequestStates.TimedOut:
                UnityEngine.Debug.LogError("Processing the request Timed Out!");
                break;
        }
    }


    private void BtnChangeSceneForGameFunc()
    {
        Debug.Log("BtnChangeSceneForGameFunc _nurieNum : " + _nurieNum);
        Debug.Log("BtnChangeSceneForGameFunc _galleryNum : " + _galleryNum);
        // SEを再生する
        SoundManager.Instance.PlayClickSeFunc();
        // The number is left in StatusManager's static before the scene change.
        StatusManager.SelectNurieAssetNum1St = _nurieNum;
        StatusManager.Instance.ChangeSceneFunc(StatusManager.SceneNameEnum.Game);
    }

    private void OnDisable()
    {
        // Stops InitFunc and releases any pending request when the button is hidden.
        StopAllCoroutines();
        if (_request != null)
        {
            _request.Dispose();
        }
    }
}
