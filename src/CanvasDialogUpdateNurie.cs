/*
 * Lists how many pictures were added to each gallery type and shows a downloaded frame icon for
 * each one. InitFunc sorts the given entries into normal, daily-bonus, premium and collaboration
 * lists, writes one count line per non-empty list, and sizes the text's parent to fit the text. It
 * then creates a placeholder image for each picture under the root object. Each image starts its
 * own download coroutine, which fetches an asset bundle from the server and swaps in the icon
 * sprite. The loaded bundles are kept until OnDestroy unloads them.
 */
using BestHTTP;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CanvasDialogUpdateNurie : DornelorDialog {
    [SerializeField]
    private Button _btnClose;  // 閉じるボタン

    [SerializeField]
    private Text _textUpdateNurie;  // 塗り絵更新確認テキスト

    [SerializeField]
    private GameObject _rootGo;   // ダウンロードしたアセットバンドルを格納するルートゴオブジェクト
    [SerializeField]
    private List<AssetBundle> _assetBundleList;

    /// <summary>
    /// Shared by all downloads. LoadAssetBundleFunc sets it, and the coroutine it starts reads it
    /// immediately.
    /// </summary>
    private Uri URI;

    private void Start() {
        // 閉じるボタン
        _btnClose.onClick.AddListener(() => {
            SoundManager.Instance.PlayClickSeFunc();
            Destroy(gameObject);
        });
    }
    public void InitFunc(List<StatusManager.NurieDataClass> nurieDataClassList) {
        _assetBundleList = new List<AssetBundle>();

        _textUpdateNurie.text = "ぬりえ追加情報！\n";
        List<StatusManager.NurieDataClass> galleryNormalNurieDataClassList = new List<StatusManager.NurieDataClass>();
        List<StatusManager.NurieDataClass> galleryDailyBonusNurieDataClassList = new List<StatusManager.NurieDataClass>();
        List<StatusManager.NurieDataClass> galleryPremiumNurieDataClassList = new List<StatusManager.NurieDataClass>();
        List<StatusManager.NurieDataClass> galleryCollabNurieDataClassList = new List<StatusManager.NurieDataClass>();
        // Each entry is compared with all four gallery types. An entry that matches none of them
        // is left out of both the text and the icons.
        for(int i = 0; i < nurieDataClassList.Count; i++) {
            // ギャラリー番号 通常の場合
            if (nurieDataClassList[i].QGalleryTypeNum == (int)StatusManager.GalleryNameEnum.Normal) {
                galleryNormalNurieDataClassList.Add(nurieDataClassList[i]);
            }
            // ギャラリー番号 デイリーボーナスの場合
            if (nurieDataClassList[i].QGalleryTypeNum == (int)StatusManager.GalleryNameEnum.Special) {
                galleryDailyBonusNurieDataClassList.Add(nurieDataClassList[i]);
            }
            // ギャラリー番号 プレミアム
            if (nurieDataClassList[i].QGalleryTypeNum == (int)StatusManager.GalleryNameEnum.Premium) {
                galleryPremiumNurieDataClassList.Add(nurieDataClassList[i]);
            }
            // ギャラリー番号 コラボ
            if (nurieDataClassList[i].QGalleryTypeNum == (int)StatusManager.GalleryNameEnum.Collaboration) {
                galleryCollabNurieDataClassList.Add(nurieDataClassList[i]);
            }
        }

        // 通常ぬりえ
        if (galleryNormalNurieDataClassList.Count != 0) {
            // The first count line follows the header's newline directly, and each later line adds
            // its own newline. If there are no normal pictures, the header's newline and the next
            // line's newline together leave one blank line.
            _textUpdateNurie.text += "・通常ぬりえ " + galleryNormalNurieDataClassList.Count + "枚";
        }

        // デイリーボーナスぬりえ
        if(galleryDailyBonusNurieDataClassList.Count != 0) {
            _textUpdateNurie.text += "\n";
            _textUpdateNurie.text += "・デイリーボーナス用ぬりえ " + galleryDailyBonusNurieDataClassList.Count.ToString() + "枚";

        }

        // プレミアムぬりえ
        if (galleryPremiumNurieDataClassList.Count != 0) {
            _textUpdateNurie.text += "\n";
            _textUpdateNurie.text += "・プレミアムぬりえ " + galleryPremiumNurieDataClassList.Count.ToString() + "枚";
        }

        // コラボぬりえ
        if (galleryCollabNurieDataClassList.Count != 0) {
            _textUpdateNurie.text += "\n";
            _textUpdateNurie.text += "・コラボぬりえ " + galleryCollabNurieDataClassList.Count.ToString() + "枚";
        }

        // テキスト大きさ設定
        _textUpdateNurie.SetNativeSize();
        RectTransform rectTransformText = _textUpdateNurie.GetComponent<RectTransform>();
        // テキストの親のRectTransform取得
        RectTransform rectTransformTextParent = _textUpdateNurie.transform.parent.GetComponent<RectTransform>();
        rectTransformTextParent.sizeDelta = new Vector2(rectTransformText.sizeDelta.x, rectTransformText.sizeDelta.y);


        // 読込する塗り絵番号リスト初期化
        List<int> dlNurieNumList = new List<int>();
        // 通常の塗り絵の追加
        for (int i = 0; i < galleryNormalNurieDataClassList.Count; i++) {
            // 塗り絵番号を追加
            int nurieNum = Convert.ToInt32(galleryNormalNurieDataClassList[i].QId.Replace("id", ""));
            dlNurieNumList.Add(nurieNum);
        }
        // デイリーボーナスのぬりえ追加
        for (int i = 0; i < galleryDailyBonusNurieDataClassList.Count; i++) {
            // 塗り絵番号を追加
            int nurieNum = Convert.ToInt32(galleryDailyBonusNurieDataClassList[i].QId.Replace("id", ""));
            dlNurieNumList.Add(nurieNum);
        }
        // プレミアムのぬりえ追加
        for (int i = 0; i < galleryPremiumNurieDataClassList.Count; i++) {
            // 塗り絵番号を追加
            int nurieNum = Convert.ToInt32(galleryPremiumNurieDataClassList[i].QId.Replace("id", ""));
            dlNurieNumList.Add(nurieNum);
        }
        // コラボのぬりえ追加
        for (int i = 0; i < galleryCollabNurieDataClassList.Count; i++) {
            // 塗り絵番号を追加
            int nurieNum = Convert.ToInt32(galleryCollabNurieDataClassList[i].QId.Replace("id", ""));
            dlNurieNumList.Add(nurieNum);
        }
        // 塗り絵読み込み
        for (int i = 0; i < dlNurieNumList.Count; i++) {
            // UIImageとRawImage生成
            GameObject imageGo = new GameObject("a");
            // Each icon is a new object named "a", parented under the root, that shows the bucket
            // sprite until its download succeeds.
            imageGo.transform.SetParent(_rootGo.transform);
            Image image = imageGo.AddComponent<Image>();
            // 空のSpriteセット
            image.sprite = Resources.Load<Sprite>("DailyBonus/sprite/dailyItemBucket");
            // サイズセット
            imageGo.GetComponent<RectTransform>().sizeDelta = Vector2.one * 100;
            // SetParent keeps the world transform by default, which can change the local scale, so
            // the scale is reset to 1 after the 100×100 size is set.
            imageGo.transform.localScale = Vector3.one;

            // テクスチャロード
            int nurieNum = dlNurieNumList[i];
            LoadAssetBundleFunc(image, nurieNum);
        }

        // 座標のみ再調整
        _rootGo.GetComponent<RectTransform>().localPosition = Vector3.zero;
    }


    private void LoadAssetBundleFunc(Image image,  int nurieNum, int retryCnt = 0) {
        // ディレクトリパス取得
        string tmpStr = "";
 
        tmpStr = StatusManager.ServerBaseNurieURL + StatusManager.ServerDir + "/Android";

        // For example, nurieNum 105 gives base URL + ServerDir +
        // "/Android/icon/nuriewaku136x136/nurie105_waku136x136".
        URI = new Uri(tmpStr + "/icon/nuriewaku136x136/nurie" + nurieNum + "_waku136x136");

        Debug.Log("URI : " + URI);

        // The coroutine runs synchronously up to its first yield and creates its request from URI
        // before then, so the next call's overwrite of URI does not affect it.
        StartCoroutine(DownloadAssetBundle(image, nurieNum, retryCnt));
    }

    /// <summary>
    /// アセットバンドル読込処理
    /// </summary>
    /// <returns></returns>
    private IEnumerator DownloadAssetBundle(Image image, int nurieNum, int retryCnt) {
        // GET送信を使ってサーバーからファイルのダウンロード
        var request = new HTTPRequest(URI);
        request.Send();

        // Polls every 0.1 s until the state reaches Finished or any later state; the later states
        // are the failure outcomes handled below.
        while (request.State < HTTPRequestStates.Finished) {
            yield return new WaitForSeconds(0.1f);
        }

        switch (request.State) {
            case HTTPRequestStates.Finished:
                // A request counts as Finished even when the server answers with a non-success
                // status such as 404; that case goes to the retry branch.
                if (request.Response.IsSuccess) {
                    // Every bundle is kept in _assetBundleList until the dialog is destroyed.
                    var bundle = AssetBundle.LoadFromMemoryAsync(request.Response.Data);
                    yield return bundle;
                    // アセットバンドルを切り出して生成したUIImageに描画して、ルートオブジェクトに格納
                    _assetBundleList.Add(bundle.assetBundle);
                    image.sprite = bundle.assetBundle.LoadAsset<Sprite>("nurie" + nurieNum + "_waku136x136");
                } else if (retryCnt < 3) {
                    // A failed response retries up to 3 times, a second apart; then the placeholder sprite stays.
                    yield return new WaitForSeconds(1f);
                    // Each retry starts a fresh coroutine with the count one higher. After
                    // failures at counts 0, 1 and 2, the attempt at count 3 gets no further retry.
                    LoadAssetBundleFunc(image, nurieNum, retryCnt + 1);
                }
                // 座標のみ再調整
                _rootGo.GetComponent<RectTransform>().localPosition = Vector3.zero;
                break;
            // Transport-level outcomes are only logged. They get no retry, and the placeholder
            // sprite stays.
            case HTTPRequestStates.Error:
                Debug.LogError("Request Finished with Error! " + (request.Exception != null ? (request.Exception.Message + "\n" + request.Exception.StackTrace) : "No Exception"));
                break;
            case HTTPRequestStates.Aborted:
                Debug.LogWarning("Request Aborted!");
                break;
            case HTTPRequestStates.ConnectionTimedOut:
                Debug.LogError("Connection Timed Out!");
                break;
            case HTTPRequestStates.TimedOut:
                Debug.LogError("Processing the request Timed Out!");
                break;
        }
    }

    private void OnDisable()
    {
        // Stops any pending downloads and retry waits when the dialog is disabled; each image
        // keeps whatever sprite it has at that moment.
        StopAllCoroutines();
    }

    /// <summary>
    /// 同じ塗り絵のアイコンを次回また読み込めるように、破棄時にアセットバンドルを解放する
    /// </summary>
    private void OnDestroy()
    {
        foreach (AssetBundle assetBundle in _assetBundleList) {
            // Unload(false) frees each bundle but leaves sprites already loaded from it in memory.
            assetBundle.Unload(false);
        }
    }

}
