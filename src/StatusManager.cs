/*
 * Holds the app's shared static state and drives startup: all nurie and gallery records, the
 * per-gallery-type grouped and reordered arrays, and the current selection. Awake keeps only the
 * first instance and decides debug mode, and Start runs InitFunc. InitFunc waits for each other
 * manager's Instance and runs their init steps in a fixed order before it sets IsInit.
 * ChangeSceneFunc points the Select* arrays at the current gallery type before loading a scene,
 * and the lookup helpers read those arrays. The Compare*JsonDataFunc methods pair local and server
 * records by sorted ID and version, then discard cached asset bundles for the entries that
 * changed.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;

public class StatusManager : MonoBehaviour
{
  /// <summary>サーバー時間json取得URL</summary>
  public const string ServerTimePhpUrl = "https://api.nurie-app.example/appli/api/release/time.php";
  /// <summary>サーバー時間json取得URL (開発用)</summary>
  public const string DevServerTimePhpUrl = "https://api.nurie-app.example/appli/api/dev/time.php";

  public static readonly string ServerBaseNurieURL = "https://cdn.nurie-app.example/game/unity/nurieApp/";

  /// <summary>
  /// Set in Awake by the surviving instance only, so it refers to the first StatusManager that was
  /// created.
  /// </summary>
  public static StatusManager Instance;

  /// <summary>
  /// False while InitFunc is running and set to true only after the whole chain, including the
  /// server restore, has finished; other code can poll it.
  /// </summary>
  public static bool IsInit;

  // 端末を振り換えられるデバイス番号のボタンをみせるかどうか
  public static bool IsShowDeviceChangeBtn = false;

  /// <summary>アプリURL_android </summary>
  public const string AppPageAndroid = "https://play.google.com/store/apps/details?id=com.example.nuriepuzzle";

  /// <summary>アプリURL_ios </summary>
  public const string AppPageIOS = "https://itunes.apple.com/us/app/nuriepuzzle/id0000000000";

  public enum SceneNameEnum
  {
    Title,
    SelectStage,
    Game,
    Tutorial
  }

  /// <summary>
  /// ギャラリーの表示名
  ///ギャラリーのTypeを追加したら　AssetBundleDownloadManager.Initでも処理を増やす事
  /// </summary>
  public enum GalleryNameEnum
  {
    Normal,
    Special,
    Premium,
    Collaboration
  }

  /// <summary>
  /// ギャラリー情報格納クラス
  /// </summary>
  public class GalleryDataClass
  {
    public string GId;
    public int GalleryTypeNum;
    public int GDspNum;
    public string GAssetName;
    public string GNameJp;
    public string GNameEn;
    public string GNameCh;
    public int GLv;
    public int GPrice;
    public string GVersion;
  }

  /// <summary>
  /// 塗り絵から作ったプレイ画面単体情報格納クラス
  /// DornelorNCMBManagerでもシリアライズ処理が必要
  /// </summary>
  public class NurieDataClass
  {
    public string QId;
    public string QAssetName;
    public int QGalleryTypeNum;
    public int QGalleryNum;
    public int QOrderNum;
    public Color QBgColor1;
    public Color QBgColor2;
    public string QNameJp;
    public string QNameEn;
    public string QNameCh;
    public int QLv;
    public int QCategoryNum1;
    public int QCategoryNum2;
    public int QRecommendNum;
    public int QPrice;
    public string QVersion;
  }

  public SceneNameEnum OldSceneStr;

  public SceneNameEnum NowSceneStr;


  public static int SelectNurieAssetNum1St = 10001;
  public static NurieDataClass SelectNurieDataClass;

  public static GalleryNameEnum SelectGalleryTypeName;

  /// <summary>
  /// Position of the selected gallery for each gallery type. InitFunc fills every enum value with
  /// 0, so lookups by SelectGalleryTypeName always find a key.
  /// </summary>
  public static Dictionary<GalleryNameEnum, int> SelectNumInGalleryArr = new Dictionary<GalleryNameEnum, int>();

  ///<summary>NURIE ALL DATA  (Firebase) </summary>
  public static NurieDataClass[] NurieAllDataClassArr;
  ///<summary>GALLERY ALL DATA  (Firebase) </summary>
  public static GalleryDataClass[] JsonPlaneGalleryDataClassArr;

  ///<summary>ローカルから取得したデータ（NURIE ALL DATA）</summary>
  public static NurieDataClass[] LocalNurieAllDataClassArr;
  ///<summary>ローカルから取得したデータ（GALLERY ALL DATA）</summary>
  public static GalleryDataClass[] LocalJsonPlaneGalleryDataClassArr;

  ///<summary>並び替えデータが入っています。入ってる種類は、選択中のギャラリーによって変化 </summary>
  public static GalleryDataClass[] SelectReOrderGalleryDataArr;

  // gallery　並び替え用な変数 start
  /// <summary>並び替えしたノーマルギャラリー情報 </summary>
  public static GalleryDataClass[] ReOrderNormalGalleryDataArr;

  /// <summary>並び替えしたスペシャルギャラリー情報 </summary>
  public static GalleryDataClass[] ReOrderSpecialGalleryDataArr;

  /// <summary>並び替えしたプレミアムギャラリー情報</summary>
  public static GalleryDataClass[] ReOrderPremiumGalleryDataArr;

  /// <summary>並び替えしたコラボギャラリー情報</summary>
  public static GalleryDataClass[] ReOrderCollaborationGalleryDataArr;
  // gallery　並び替え用な変数 end

  // 塗り絵ギャラリーごとの塗り絵情報
  public static NurieDataClass[][] NurieByNormalGalleryDataArr;
  /// <summary>
  /// Like the normal array above, each of these is indexed first by gallery position and then by
  /// nurie position inside that gallery. The unload routine reads them with the same [j][k] indices
  /// as the loaded bundle arrays.
  /// </summary>
  public static NurieDataClass[][] NurieBySpecialGalleryDataArr;
  public static NurieDataClass[][] NurieByPremiumGalleryDataArr;
  public static NurieDataClass[][] NurieByCollaborationGalleryDataArr;

  ///<summary>SelectReOrderGalleryDataArrに入っている種類ごとに、塗り絵情報が入ってます </summary>
  public static NurieDataClass[][] SelectTypeGalleryInNurieDataArr;

  public static string LanguageStr;
  public static float TmpStageClearTime = 0;
  public static float TmpStageClearBestTime = 0;

  public static bool IsShowDialogColorEditAnnounce = false;
  public static bool IsGameResetStart = false;
  public static bool IsRewardMovieBack = false;

  /// <summary>
  /// Overwritten in Awake, where it becomes true only if an object named DEBUG_ROOT_GO exists.
  /// </summary>
  public static bool IsDebug = true;

  /// <summary>
  /// Switched to "release" in Awake whenever debug mode is off.
  /// </summary>
  public static string ServerDir = "dev";

  public static string ConsumableId = "hamnurieCoin";

  public static int GachaPanelMaxNum = 25; // スクラッチの数

  private GameObject _debugRootGo;

  private void Awake()
  {
    // When a scene holding another StatusManager loads again, the newcomer destroys itself before
    // touching Instance, so the first object's state survives.
    if (FindObjectsOfType(typeof(StatusManager)).Length > 1)
    {
      DestroyImmediate(gameObject);
      return;
    }

    // Lets the HTTP library keep up to 8 connections open to one server at a time.
    BestHTTP.HTTPManager.MaxConnectionPerServer = 8;
    Instance = this;

    // スライドしても親がnullにならない
    DontDestroyOnLoad(gameObject);


    IsDebug = GameObject.Find("DEBUG_ROOT_GO")?true:false;

    // With debug off, all Unity logging is turned off, including the LogError calls in this class.
    Debug.unityLogger.logEnabled = IsDebug;

    //リリース時にデバッグオブジェクトを破棄する
    if( !IsDebug )
    {
      GameObject statsGo = GameObject.Find("Stats Monitor");
      if( statsGo )
      {
        Destroy(statsGo.gameObject);
      }
      ServerDir = "release";
    }
  }

  private void Start()
  {
    // Clears any coroutine already running on this object so that only one InitFunc runs.
    StopAllCoroutines();
    StartCoroutine(InitFunc());
  }

  /// <summary>
  /// 初期化
  /// </summary>
  /// <returns></returns>
  private IEnumerator InitFunc()
  {
    StatusManager.IsInit = false;

    ShowNowLoadingFunc();

        Debug.LogWarning("1 SelectStageManager VersionCheckManager.Instance : " + VersionCheckManager.Instance);

        LanguageStr = "Japanese";

    // Recreated on each init, so selections from before a restart do not carry over.
    SelectNumInGalleryArr=new Dictionary<GalleryNameEnum, int>();

    // With no network, an error dialog is shown and init stops here, leaving IsInit false.
    if(Application.internetReachability == NetworkReachability.NotReachable)
    {
      ShowCommonDialogFunc("network error.\n通信ができませんでした\nアプリを終了します。",true);
      yield break;
    }

    // Gives every gallery type a starting selection of 0, the first gallery.
    foreach (StatusManager.GalleryNameEnum value in Enum.GetValues(typeof(StatusManager.GalleryNameEnum)))
    {
      Debug.Log("value : " + value);
      SelectNumInGalleryArr[value] = 0;
    }

        // Polls once per frame until the Firebase manager has set its Instance, because its init
        // must run first.
        while (!DornelorFirebaseManager.Instance)
        {
            yield return null;
        }

        Debug.Log("4 DornelorNCMBManager.Instance: " + DornelorNCMBManager.Instance);

        // Firebaseマネージャの初期化
        yield return DornelorFirebaseManager.Instance.StartCoroutine(DornelorFirebaseManager.Instance.InitFunc());


        Debug.Log("DornelorNCMBManager.Instance.IsSaveNiftyServer : " + DornelorNCMBManager.Instance.IsSaveNiftyServer);

        // VersionCheckManager.InitFunc is not a coroutine, so its completion is detected by
        // polling IsInit below.
        while (!VersionCheckManager.Instance)
        {
            yield return null;
        }

            // バージョンチェック
        VersionCheckManager.Instance.InitFunc();

        while (!VersionCheckManager.Instance.IsInit)
        {
            yield return null;
        }

        while (!NurieJsonLoadManager.Instance)
        {
            yield return null;
        }

        // 塗り絵データの初期化
        yield return NurieJsonLoadManager.Instance.StartCoroutine(NurieJsonLoadManager.Instance.InitFunc());

      // Polled after the coroutine returns as well, so init continues only once the loader itself
      // reports it is ready.
      while (!NurieJsonLoadManager.Instance.IsInit)
      {
        yield return null;
      }

      while (!AssetBundleDownloadManager.Instance)
      {
        yield return null;
      }

      // アセットバンドルの初期化
      yield return AssetBundleDownloadManager.Instance.StartCoroutine(AssetBundleDownloadManager.Instance.InitFunc());

    Debug.Log("1 DornelorNCMBManager.Instance: " + DornelorNCMBManager.Instance);

    // The NCMB manager runs after the asset bundle manager, following the same wait-then-init
    // pattern.
    while (!DornelorNCMBManager.Instance)
    {
      yield return null;
    }

    // NCMBマネージャの初期化
    yield return DornelorNCMBManager.Instance.StartCoroutine(DornelorNCMBManager.Instance.InitFunc());

    Debug.Log("2 DornelorNCMBManager.Instance: " + DornelorNCMBManager.Instance);

    Debug.Log("3 DornelorNCMBManager.Instance: " + DornelorNCMBManager.Instance);

    Debug.Log("5 DornelorNCMBManager.Instance: " + DornelorNCMBManager.Instance);

    // Starts on the normal gallery, which matches the default value of SelectGalleryTypeName
    // (Normal, the first enum member).
    SelectReOrderGalleryDataArr = ReOrderNormalGalleryDataArr;

    SelectTypeGalleryInNurieDataArr = NurieByNormalGalleryDataArr;

    // Looked up among the loaded objects rather than through a static Instance, so a restore
    // manager must exist when init reaches this point.
    DornelorNCMBRestoreDataFromServerManager restoreManager = FindObjectOfType<DornelorNCMBRestoreDataFromServerManager>();

    // サーバーのデータをローカルに反映
    yield return restoreManager.StartCoroutine(restoreManager.RestoreAllDataFromServerToLocalFunc());

    HideNowLoadingFunc();

    // Set only after the loading overlay is removed, so anything polling IsInit sees a finished
    // startup.
    StatusManager.IsInit = true;

    Debug.Log("StatusManager IsInit : " + StatusManager.IsInit);
  }

  /// <summary>
  /// Scene names are passed as the enum member's name, so a scene must exist under each name, such
  /// as "SelectStage".
  /// </summary>
  public void ChangeSceneFunc(SceneNameEnum sceneName)
  {
    Debug.Log("ChangeSceneFunc sceneName : " + sceneName);
    Debug.Log("ChangeSceneFunc (sceneName == SceneNameEnum.SelectStage) : " + (sceneName == SceneNameEnum.SelectStage));

    // Keeps the previous scene so callers can tell where the player came from.
    OldSceneStr = NowSceneStr;

    NowSceneStr = sceneName;
    // Only the stage-select scene switches the Select* arrays. Other scenes keep the last
    // selection, which the game scene relies on to find the chosen nurie.
    if (sceneName == SceneNameEnum.SelectStage)
    {
      if (SelectGalleryTypeName == GalleryNameEnum.Normal)
      {
        SelectReOrderGalleryDataArr = ReOrderNormalGalleryDataArr;
        SelectTypeGalleryInNurieDataArr = NurieByNormalGalleryDataArr;
      }
      else if (SelectGalleryTypeName == GalleryNameEnum.Special)
      {
        SelectReOrderGalleryDataArr = ReOrderSpecialGalleryDataArr;
        SelectTypeGalleryInNurieDataArr = NurieBySpecialGalleryDataArr;
      }
      else if (SelectGalleryTypeName == GalleryNameEnum.Premium)
      {
        SelectReOrderGalleryDataArr = ReOrderPremiumGalleryDataArr;
        SelectTypeGalleryInNurieDataArr = NurieByPremiumGalleryDataArr;
      }else if (SelectGalleryTypeName == GalleryNameEnum.Collaboration) {
        SelectReOrderGalleryDataArr = ReOrderCollaborationGalleryDataArr;
        SelectTypeGalleryInNurieDataArr = NurieByCollaborationGalleryDataArr;
      }
    }

    SceneManager.LoadScene(sceneName.ToString());
  }

  /// <summary>
  /// Loads the prefab and creates a new dialog on each call, so repeated calls stack dialogs.
  /// </summary>
  public void ShowCommonDialogFunc(string msg, bool isError = false)
  {
    Debug.LogError("ShowCommonDialogFunc msg : " + msg);

    GameObject dialogGo = Instantiate(Resources.Load<GameObject>("Prefabs/Dialog/CanvasDialogCommon"));
    dialogGo.transform.localPosition = Vector3.zero;
    dialogGo.transform.localScale = Vector3.one;
    dialogGo.SetActive(true);

    dialogGo.GetComponent<CanvasDialogCommon>().SetMsgFunc(msg, isError);
  }

  /// <summary>
  /// Strips the known prefixes and parses what remains. For example, "id_g_sp_12" becomes "12" and
  /// then 12. Any other leftover text makes Convert.ToInt32 throw FormatException. Different
  /// gallery types can yield the same number.
  /// </summary>
  public int ConvertGalleryIdToGalleryNumFunc(string gId)
  {
    return Convert.ToInt32(gId.Replace("id_g_", "")
      .Replace("sp_", "")
      .Replace("premium_","")
      .Replace("collaboration_","")
    );
  }

  /// <summary>
  /// Linear search through the gallery list of the current type. When no ID matches it returns 0,
  /// the same result as a match at index 0.
  /// </summary>
  public int ConvertGalleryIdToGalleryArrNumFunc(string gId)
  {
    for (int i=0;i < SelectReOrderGalleryDataArr.Length;i++)
    {
      if (SelectReOrderGalleryDataArr[i].GId == gId)
      {
        return i;
      }
    }

    return 0;
  }

  /// シーンを切り替える前は、内部で持っている。SelectNumInGalleryArrのデータを使って、
  /// 選択中の塗り絵を見つける
  ///
  /// どのギャラリーに、どの塗り絵が入っているかは、SelectTypeGalleryInNurieDataArrのデータから調べることができる
  /// SelectTypeGalleryInNurieDataArrのデータは、Firebaseから加工して取得したもの
  ///
  /// ここで、選択中の塗り絵を見つけて、arrNumを返す
  /// こうすることで、SelectTypeGalleryInNurieDataArrから選択中の塗り絵の情報を
  /// 取り出して利用することができる
  ///
  public int GetSelectNurieArrNumInGalleryFunc(int nurieNum)
  {
    // GalleryTypeの塗り絵配列から、選択中のギャラリーの塗り絵配置位置を求める
    int tmpSelectNurieArrNumInGallery = SelectNumInGalleryArr[SelectGalleryTypeName];

    // Scans the nurie list of the selected gallery in the current type. Each QAssetName such as
    // "nurie1005" is parsed to 1005 and compared. The position of the match is returned, or 0 if
    // none matches.
    for (int i=0;i < SelectTypeGalleryInNurieDataArr[tmpSelectNurieArrNumInGallery].Length;i++)
    {
      int tmpNurieNum = Convert.ToInt32(SelectTypeGalleryInNurieDataArr[tmpSelectNurieArrNumInGallery][i].QAssetName.Replace("nurie",""));

      if (nurieNum == tmpNurieNum)
      {
        return i;
      }
    }

    return 0;
  }

  /// <summary>
  /// Always returns "jp", whatever LanguageStr holds.
  /// </summary>
  public string GetLocalizeNameFunc()
  {
    return "jp";
  }

  /// <summary>
  /// The camera is chosen in order: the given camera, then the object named "Main Camera", then
  /// Camera.main.
  /// </summary>
  public void SetCanvasAcceptValFunc(Canvas canvas, Camera camera)
  {
    if (camera)
    {
      canvas.worldCamera = camera;
    }
    else if (GameObject.Find("Main Camera"))
    {
      canvas.worldCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
    }
    else
    {
      canvas.worldCamera = Camera.main;
    }
    canvas.planeDistance = 1;

    var canvasScaler = canvas.GetComponent<CanvasScaler>();
    if (!canvasScaler)
    {
      return;
    }


    float matchVal = 0;
    // Tall screens match width and others match height. For example, 1920/1080 gives 1.78, above
    // 1.65, so the value is 0 (width); 2048/1536 gives 1.33, so the value is 1 (height).
    if (((float) Screen.height / (float) Screen.width) > 1.65f)
    {
      matchVal = 0;
    }
    else
    {
      matchVal = 1;
    }

    canvasScaler.matchWidthOrHeight = matchVal;
  }
  /// <summary>
  /// Same mapping as ConvertGalleryTypeToNumFunc, but for the current selection: Normal 0, Special
  /// 1, Premium 2, Collaboration 3.
  /// </summary>
  public int ConvertSelectGalleryTypeToNumFunc()
  {
    if (SelectGalleryTypeName == GalleryNameEnum.Normal)
    {
      return 0;
    }else if (SelectGalleryTypeName == GalleryNameEnum.Special)
    {
      return 1;
    }else if (SelectGalleryTypeName == GalleryNameEnum.Premium)
    {
      return 2;
    }else if (SelectGalleryTypeName == GalleryNameEnum.Collaboration) {
      return 3;
    }
    return 0;

  }

  /// <summary>
  /// The lower-case name is passed to GetGalleryBtnUriFunc to build gallery button bundle URIs.
  /// </summary>
  public string ConvertGalleryTypeToLowerStr(GalleryNameEnum selectGalleryTypeName)
  {
    if (selectGalleryTypeName == GalleryNameEnum.Normal)
    {
      return "normal";
    }
    else if (selectGalleryTypeName == GalleryNameEnum.Special)
    {
      return "special";
    } else if (selectGalleryTypeName == GalleryNameEnum.Premium)
    {
      return "premium";
    } else if (selectGalleryTypeName == GalleryNameEnum.Collaboration) {
      return "collaboration";
    }
    return "normal";

  }

  /// <summary>
  /// This order must match the outer index of the loaded bundle arrays and the array list in
  /// UnloadUpdateNurieDataForSelectStageAssetBundleArrFunc.
  /// </summary>
  public int ConvertGalleryTypeToNumFunc(GalleryNameEnum galleryType)
  {
    if (galleryType == GalleryNameEnum.Normal)
    {
      return 0;
    }else if (galleryType == GalleryNameEnum.Special)
    {
      return 1;
    }else if (galleryType == GalleryNameEnum.Premium)
    {
      return 2;
    }
    else if (galleryType == GalleryNameEnum.Collaboration) {
      return 3;
    }
    return 0;

  }


  // 取得したjsonと内部で持っているjsonを比較し、頭からversion番号を比較し、内部で持っている物の切れ目からサーバーから取得したデータでの新しい情報を出す
  public void CompareNurieJsonDataFunc(NurieDataClass[] localJsonData, NurieDataClass[] serverJsonData)
  {
    // ローカルにデータが無い時は、比較するまでもなく、全てDLする
    if (localJsonData == null)
    {
      // Nothing is compared or unloaded, and no dialog appears.
      return;
    }

    // Both inputs are next sorted in place by the number in QId ("id1005" becomes 1005), which
    // reorders the caller's arrays. Entries are then paired by position.
    List<NurieDataClass> updateNurieList = new List<NurieDataClass>();

    // 内部で保存しているJsonを、int型に変換比較する。
    Array.Sort
    (
      localJsonData,
      (a, b) => (Convert.ToInt32(a.QId.Replace("id", "")) - Convert.ToInt32(b.QId.Replace("id", "")))
    );

    // 取得したjsonを、int型に変換比較する。
    Array.Sort
    (
      serverJsonData,
      (a, b) => (Convert.ToInt32(a.QId.Replace("id", "")) - Convert.ToInt32(b.QId.Replace("id", "")))
    );


        // 比較　
        for (int i=0;i < serverJsonData.Length;i++)
    {
      // 上から順にチェックして、内部のデータを抜いてしまえば、新規登録されたコンテンツのデータだけが取れるようになる
      // localJsonData.Length - 1 < iを抜くと、サーバーにアップした数で、i番号がlocalJsonData.Length - 1を超えてしまうので注意
      if (localJsonData.Length - 1 < i)
      {
        // Server entries beyond the local count count as new. For example, with 3 local entries
        // and 5 server entries, indices 3 and 4 are always added.
        updateNurieList.Add(serverJsonData[i]);
      }else
      {
            // Versions are parsed as integers, so a server "3" against a local "2" marks the entry
            // as updated, while an equal or lower version does not.
            int tmpLocalContentVersionNum = Convert.ToInt32(localJsonData[i].QVersion);

            if (Convert.ToInt32(serverJsonData[i].QVersion) > tmpLocalContentVersionNum)
            {
              updateNurieList.Add(serverJsonData[i]);
            }
      }

    }

    Debug.Log("nurie json　更新　一覧------------------------->>");
    for (int i=0;i < updateNurieList.Count;i++)
    {
      Debug.LogWarning("updateNurieList[" + i + "] : " + updateNurieList[i].QId);
    }
    Debug.Log("---------------------------------------<<");

    // 更新要素がひとつも無かったら、処理を抜ける
    if (updateNurieList.Count == 0)
    {
      // The bundles are unloaded before the dialog opens, so the dialog works with freed bundles.
      return;
    }


    // 塗り絵の更新なので、ギャラリーアセットの解放は必要ない
    // 塗り絵アセットバンドルの解放のみ
    UnloadUpdateNurieDataForSelectStageAssetBundleArrFunc(updateNurieList);

    GameObject dialogGo = Instantiate(Resources.Load<GameObject>("Prefabs/Dialog/CanvasDialogUpdateNurie"));
    dialogGo.name = "CanvasDialogUpdateNurie";
    dialogGo.SetActive(true);
    // The dialog receives the full list of changed nurie records.
    dialogGo.GetComponent<CanvasDialogUpdateNurie>().InitFunc(updateNurieList);



  }

  /// <summary>
  /// コンテンツ更新が入ったときに、各ギャラリー内の塗り絵アイコンの表示のみ更新されるため
  /// コンテンツ更新が入ったら破棄、次に表示するときは必要になるので、あらかじめ破棄
  /// </summary>
  /// <param name="updateNurieList"></param>
  private void UnloadUpdateNurieDataForSelectStageAssetBundleArrFunc(List<NurieDataClass> updateNurieList)
  {
    Debug.LogWarning("UnloadUpdateDataForSelectStageAssetBundleArrFunc");

    // SelectStageManagerが立ち上がる前で、ギャラリーが作られてアセットバンドルが作られる前に、取得した更新データリストを調べ回るとエラーが起こるので、
    // ギャラリーを作る場所まで、引数を受け取った上で、処理を実行する
    if (AssetBundleDownloadManager.NurieImageLoadedAssetBundleDataArr != null)
    {

      // The outer index i is the gallery type number, j the gallery position and k the nurie
      // position, matching the NurieBy*GalleryDataArr layout.
      for (int i = 0; i < AssetBundleDownloadManager.NurieImageLoadedAssetBundleDataArr.Length; i++)
      {
        // i はギャラリータイプ番号（ConvertGalleryTypeToNumFunc の順）
        NurieDataClass[][] typeGalleryInNurieDataArr = new[] { NurieByNormalGalleryDataArr, NurieBySpecialGalleryDataArr, NurieByPremiumGalleryDataArr, NurieByCollaborationGalleryDataArr }[i];
        for (int j = 0; j < AssetBundleDownloadManager.NurieImageLoadedAssetBundleDataArr[i].Length; j++)
        {
          for (int k = 0; k < AssetBundleDownloadManager.NurieImageLoadedAssetBundleDataArr[i][j].Length; k++)
          {

            // Only slots that actually hold a loaded bundle are checked against the update list.
            if (AssetBundleDownloadManager.NurieImageLoadedAssetBundleDataArr[i][j][k])
            {
              string targetNurieNum = typeGalleryInNurieDataArr[j][k].QId.Replace("id", "");
              Debug.LogWarning("targetNurieNum1 : " + targetNurieNum);
              for (int l = 0; l < updateNurieList.Count; l++)
              {
                // 取得したデータリストで更新がかかっているデータを一つづつ取り出す
                string updateStr = updateNurieList[l].QId.Replace("id", "");
                Debug.LogWarning("targetNurieNum2 : " + updateStr);
                // ギャラリー内で保持している塗り絵と更新データを比較
                // どちらかが同じだった場合、ローカルストレージ上のアセットバンドルを削除しておく。
                if (targetNurieNum == updateStr)
                {
                  // Unload(false) frees the bundle while keeping assets already taken from it. The
                  // name bundle at the same index is treated as loaded as well.
                  AssetBundleDownloadManager.NurieImageLoadedAssetBundleDataArr[i][j][k].Unload(false);
                  AssetBundleDownloadManager.NurieNameLoadedAssetBundleDataArr[i][j][k].Unload(false);

                  // 最終的にロードに行く直前に更新が入っていた場合、保存されているローカルストレージ上のアセットバンドルを削除しておく
                  Uri assetUri = AssetBundleDownloadManager.Instance.GetNurieWakuUriFunc(updateStr);
                  // Deleting the stored copies of both the frame and name bundles forces the
                  // updated versions to be fetched next time.
                  DataManager.Instance.DeleteAssetBundleFunc(assetUri.ToString());
                  Uri nameUri = AssetBundleDownloadManager.Instance.GetNurieNameUriFunc(updateStr);
                  DataManager.Instance.DeleteAssetBundleFunc(nameUri.ToString());

                }
              }
            }
          }
        }
      }
    }
  }

  /// <summary>
  /// 取得したjsonと内部で持っているjsonを比較し、gallery idを比較し、内部で持っている物の切れ目からサーバーから取得したデータでの新しい情報を出す
  /// </summary>
  /// <param name="localJsonData"></param>
  /// <param name="serverJsonData"></param>
  public void CompareGalleryJsonDataFunc(GalleryDataClass[] localJsonData, GalleryDataClass[] serverJsonData)
  {
    // ローカルにデータが無い時は、比較するまでもなく、全てDLする
    if (localJsonData == null)
    {
      // Like the nurie comparison, a missing local list means nothing to compare.
      return;
    }

    if (serverJsonData == null)
    {
      return;
    }

    List<GalleryDataClass> updateGalleryList = new List<GalleryDataClass>();

    Debug.Log("ConvertGalleryIdToGalleryNumFunc(localJsonData[0].GId) : " + ConvertGalleryIdToGalleryNumFunc(localJsonData[0].GId));
    Debug.Log("ConvertGalleryIdToGalleryNumFunc(serverJsonData[0].GId) : " + ConvertGalleryIdToGalleryNumFunc(serverJsonData[0].GId));

    // 内部で保存しているJsonを、int型に変換比較する。
    Array.Sort
    (
      localJsonData,
      (a, b) => (ConvertGalleryIdToGalleryNumFunc(a.GId) - ConvertGalleryIdToGalleryNumFunc(b.GId))
    );

    // 取得したjsonを、int型に変換比較する。
    Array.Sort
    (
      serverJsonData,
      (a, b) => (ConvertGalleryIdToGalleryNumFunc(a.GId) - ConvertGalleryIdToGalleryNumFunc(b.GId))
    );

    // 比較　
    for (int i=0;i < serverJsonData.Length;i++)
    {
      // 上から順にチェックして、内部のデータを抜いてしまえば、新規登録されたコンテンツのデータだけが取れるようになる
      // localJsonData.Length - 1 < iを抜くと、サーバーにアップした数で、i番号がlocalJsonData.Length - 1を超えてしまうので注意
      if (localJsonData.Length - 1 < i)
      {
        // Galleries beyond the local count are treated as new.
        updateGalleryList.Add(serverJsonData[i]);
      }else
      {

           // 古いデータ ローカルに入っているデータにバージョン番号が入って無かった時はメンテンスしたので処理を通らないように
            if (!String.IsNullOrEmpty(localJsonData[i].GVersion))
            {
                // Local entries with no version are skipped entirely, so they are never reported
                // as updated.
                int tmpLocalContentVersionNum = Convert.ToInt32(localJsonData[i].GVersion);

                if (Convert.ToInt32(serverJsonData[i].GVersion) > tmpLocalContentVersionNum)
                {
                  updateGalleryList.Add(serverJsonData[i]);
                }
            }

      }

    }

    Debug.Log("gallery json　更新　一覧------------------------->>");
    for (int i=0;i < updateGalleryList.Count;i++)
    {
      Debug.LogWarning("updateGalleryList[" + i + "] : " + updateGalleryList[i].GId);
    }
    Debug.Log("---------------------------------------<<");

    // 更新要素がひとつも無かったら、処理を抜ける
    if (updateGalleryList.Count == 0)
    {
      return;
    }

    // ギャラリーのサムネイル(アセットバンドル 一つ)なので、アセットバンドルを削除するだけでヨシ
    UnloadUpdateGalleryDataForSelectStageAssetBundleArrFunc(updateGalleryList);

  }

  ///
  /// <summary>
  /// SelectStageシーンで、更新がかかっているかをチェックして、アセットバンドルを破棄する
  /// </summary>
  private void UnloadUpdateGalleryDataForSelectStageAssetBundleArrFunc(List<GalleryDataClass> updateGalleryList)
  {
    Debug.LogWarning("UnloadUpdateGalleryDataForSelectStageAssetBundleArrFunc");

    // Runs only after the gallery button bundles have been loaded.
    if (AssetBundleDownloadManager.GalleryBtnLoadedAssetBundleData != null)
    {
      Debug.Log("ギャラリーボタン（画面下部）　ローディング ");
      for (int i = 0; i < AssetBundleDownloadManager.GalleryBtnLoadedAssetBundleData.Length; i++)
      {

        // GalleryTypeによってNormal Specialで作られる、アセットバンドルが変化するので、タグを取得して、それを受け渡す
        string galleryTypeName = ConvertGalleryTypeToLowerStr(SelectGalleryTypeName);

        // Reads the gallery at the same index in the current reordered list, so the two arrays are
        // walked in step.
        int galleryBtnNum = ConvertGalleryIdToGalleryNumFunc(SelectReOrderGalleryDataArr[i].GId);

        // ギャラリー内で保持している塗り絵と更新データを比較
        // どちらかが同じだった場合、ローカルストレージ上のアセットバンドルを削除しておく。
        for (int j = 0; j < updateGalleryList.Count; j++)
        {
          int updateIdNum = ConvertGalleryIdToGalleryNumFunc(updateGalleryList[j].GId);

          if (galleryBtnNum == updateIdNum)
          {
            // 最終的にロードに行く直前に更新が入っていた場合、保存されているローカルストレージ上のアセットバンドルを削除しておく
            Uri uri = AssetBundleDownloadManager.Instance.GetGalleryBtnUriFunc(galleryTypeName, updateIdNum.ToString());
            // Only the stored file is deleted. The loaded bundle stays in memory until it is
            // released elsewhere.
            DataManager.Instance.DeleteAssetBundleFunc(uri.ToString());
          }
        }
      }
    }
  }


  public NurieDataClass NurieDataFromNurieNumFunc(int nurieNum)
  {
    for (int i = 0; i < NurieAllDataClassArr.Length; i++)
    {
      // Builds the ID in the form "id" plus the number, for example "id1005", and returns null
      // when nothing matches.
      if ("id" + nurieNum == NurieAllDataClassArr[i].QId)
      {
        return NurieAllDataClassArr[i];
      }
    }

    return null;
  }



  /// <summary>
  /// Returns the new overlay, or null if one already exists, so callers can tell whether they
  /// created it.
  /// </summary>
  public GameObject ShowNowLoadingFunc()
  {
    // プログレス生成
    if (!GameObject.Find("CanvasNowLoading"))
    {
      GameObject progress = Instantiate(Resources.Load<GameObject>("Prefabs/Common/CanvasNowLoading"));
      // Instantiate adds "(Clone)" to the name, so it is renamed to be found by name here and in
      // HideNowLoadingFunc.
      progress.name = "CanvasNowLoading";
      progress.SetActive(true);

      return progress;
    }

    return null;

  }


  public void HideNowLoadingFunc()
  {
    // プログレスを解除
    if (GameObject.Find("CanvasNowLoading"))
    {
      // Removes only the first object found with this name.
      Destroy(GameObject.Find("CanvasNowLoading").gameObject);
    }

  }

}
