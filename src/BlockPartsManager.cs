/*
 * Handles taps on the coloring picture and keeps the color state of each part. Update filters
 * mouse input into taps (a press and release with little movement), and TapFunc finds the first
 * opaque part under the pointer, recolors it from the selected color, records history and starts
 * the contact blink through BlinkContactSameColorManager. InitFunc builds the part array from the
 * picture root. SetBlockPartsContactStrToArrFunc downloads and parses the contact table, which the
 * blink step reads through NurieManager. The remaining public methods restore, reset or repaint
 * all parts from their ColorNum values through NurieColorManager.
 */
using System.Collections;
using System.Collections.Generic;
using Common.Manager;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BlockPartsManager : MonoBehaviour
{
  [SerializeField] Camera _nurieCamera;
  [SerializeField] Camera _uiCamera;
  [SerializeField] UnityEngine.UI.Text _debugSelectBlockPartsNumText;
  [SerializeField] NurieHistoryManager _historyManager;

  GameStatusManager _gameStatusManager;
  NurieManager _nurieManager;
  BlockPartsClass[] _blockPartsClassArr;
  GameObject[] _lineBlockPartsGoArr;

  Vector2[][] _blockPartsHitAreaV2Arr;
  /// <summary>
  /// Upper bound, in screen pixels, on the summed movement along each axis for a press and release
  /// to still count as a tap.
  /// </summary>
  readonly float _canDrawDragVal = 30f;

  GameObject _rootGo;
  RectTransform _parentRt;
  /// <summary>
  /// Row i lists the 1-based numbers of the parts touching part i + 1; it stays null until the
  /// contact download coroutine finishes.
  /// </summary>
  int[][] _blockPartsContactInfoArr;

  NurieColorManager _nurieColorManager;
  BlinkContactSameColorManager _blinkContactSameColorManager;

  GameObject[] _debugBlockPartsTextGo;

  /// <summary>
  /// Only the download callback fills this; the parsing coroutine polls it.
  /// </summary>
  string _blockPartsContactStr;
  bool _isDrag = false;
  /// <summary>
  /// Total absolute pointer travel on each axis since the press.
  /// </summary>
  Vector2 _mouseMoveValV2;
  Vector3 _touchPtV2;

  HintManager _hintManager;

  /// <summary>
  /// All collaborators are read from this same GameObject.
  /// </summary>
  void Awake()
  {
    _nurieManager = GetComponent<NurieManager>();
    _nurieColorManager = GetComponent<NurieColorManager>();
    _blinkContactSameColorManager = GetComponent<BlinkContactSameColorManager>();
    _hintManager = GetComponent<HintManager>();
  }

  void Start()
  {

  }

  /// <summary>
  /// Needs NurieManager.NurieRootGo to be set, and builds the part array that every other method
  /// here indexes.
  /// </summary>
  public void InitFunc()
  {
    _rootGo = _nurieManager.NurieRootGo;
    _parentRt = _nurieManager.NurieRootGo.GetComponent<RectTransform>();
    _gameStatusManager = GameObject.Find("GameStatusManager").GetComponent<GameStatusManager>();
    Debug.Log("_parentRt : " + _parentRt);

    SetBlockPartsClassArrFun();
  }

  /// <summary>
  /// ブロックパーツの情報が入った配列を返す
  /// </summary>
  /// <returns></returns>
  public BlockPartsClass[] GetBlockPartsClassArrFunc()
  {
    return _blockPartsClassArr;
  }

  public int[][] GetBlockPartsContactInfoArrFunc()
  {
    return _blockPartsContactInfoArr;
  }

  void Update()
  {
    if (!_nurieManager.IsInit)
    {
      return;
    }

    if (_nurieManager.IsColorEditMode)
    {
      return;
    }

    if (Input.GetMouseButtonDown(0))
    {
      // While any object named tapBlock exists, the press, hold and release steps are all skipped,
      // so no tap or drag is tracked.
      if (GameObject.Find("tapBlock"))
      {
        return;
      }

      _isDrag = true;
      _mouseMoveValV2 = Vector2.zero;
      _touchPtV2 = Input.mousePosition;

      // Any blink still showing is cleared on press, and again on release before a new tap can
      // start a fresh one.
      _blinkContactSameColorManager.ResetBlinkFunc();
    }

    if (Input.GetMouseButton(0))
    {
      if (GameObject.Find("tapBlock"))
      {
        return;
      }

      if (_isDrag)
      {
        OnMouseMove();
      }
    }

    if (Input.GetMouseButtonUp(0))
    {
      if (GameObject.Find("tapBlock"))
      {
        return;
      }

      _isDrag = false;
      _blinkContactSameColorManager.ResetBlinkFunc();

      // A tap needs less than 30 px of summed travel on both axes. Moving 10 px right and then 25
      // px back left sums to 35 on x, so it counts as a drag and nothing is painted. Hint mode
      // blocks taps entirely.
      if (
        _mouseMoveValV2.x < _canDrawDragVal
        && _mouseMoveValV2.y < _canDrawDragVal
        && !_hintManager.IsHintMode
      )
      {
        TapFunc();
      }
    }
  }


  /// <summary>
  /// Adds the absolute change in each frame rather than the net offset, so back-and-forth jitter
  /// still builds up toward the drag threshold.
  /// </summary>
  void OnMouseMove()
  {
    float absoluteX = Mathf.Abs(Input.mousePosition.x - _touchPtV2.x);
    float absoluteY = Mathf.Abs(Input.mousePosition.y - _touchPtV2.y);
    _touchPtV2 = Input.mousePosition;
    _mouseMoveValV2 += new Vector2(absoluteX, absoluteY);
  }

  /// <summary>
  /// タップした際の処理
  /// </summary>
  void TapFunc()
  {
    Debug.Log("TapFunc");
    Debug.Log("_parentRt : " + _parentRt);

    Debug.Log("GameStatusManager.IsGameClear : " + GameStatusManager.IsGameClear);
    Debug.Log("NurieManager.IsCanTouchBlockParts : " + NurieManager.IsCanTouchBlockParts);

    if (GameStatusManager.IsGameClear)
    {
      return;
    }

    if (!NurieManager.IsCanTouchBlockParts)
    {
      return;
    }

    if (_nurieManager.IsTapBlockArrFunc())
    {
      return;
    }

    // The code after the guards runs even when no part is hit: the sound still plays and the clear
    // check still runs after the loop.
    Vector3 touchPos = Input.mousePosition;

    // Parts are tested in array order, part 1 first, and the loop breaks on the first opaque hit,
    // so only one part changes per tap.
    for (int i = 0; i < _blockPartsClassArr.Length; i++)
    {
      Vector2 localPointV2;
      // Converts the screen point into the part's local space. MyRect spans from minus half the
      // size to plus half, so it is centred on the local origin.
      RectTransformUtility.ScreenPointToLocalPointInRectangle(_blockPartsClassArr[i].Rt, (Vector2)touchPos, _nurieCamera, out localPointV2);
      Rect rect = _blockPartsClassArr[i].MyRect;
      if (rect.Contains(localPointV2))
      {
        // Adding half the size turns centred coordinates into coordinates measured from the
        // bottom-left, which are used directly as texture pixel indices; in a 200x100 rect, local
        // (-50, 20) samples pixel (50, 70).
        Vector2 pixelPointV2 = new Vector2(
            localPointV2.x + rect.width / 2,
            localPointV2.y + rect.height / 2
        );

        Color col = _blockPartsClassArr[i].Image.sprite.texture.GetPixel(
          (int)pixelPointV2.x,
          (int)pixelPointV2.y
        );

        // Only a fully opaque pixel counts, so a tap on a transparent area of one rectangle falls
        // through to parts later in the array.
        if (col.a == 1f)
        {
          int nextColorNum = _nurieManager.SelectColorNum;
          // Tapping a part that already has the selected color moves it to the next palette entry,
          // and the selection follows; otherwise the part simply takes the selected color.
          if (_nurieManager.SelectColorNum == _blockPartsClassArr[i].ColorNum)
          {
            SetNextNurieColorNumFunc(i);
            nextColorNum = _blockPartsClassArr[i].ColorNum;
          }
          else
          {
            _blockPartsClassArr[i].ColorNum = nextColorNum;
          }

          _nurieManager.SelectColorNum = nextColorNum;
          _nurieColorManager.ChangeColorNumFunc(nextColorNum);

          _blockPartsClassArr[i].Image.color = _nurieColorManager.NurieColorArr[nextColorNum];

          BlinkContactBlockArrFunc(_blockPartsClassArr[i]);

          if (StatusManager.IsDebug)
          {
            if (_debugSelectBlockPartsNumText)
            {
              _debugSelectBlockPartsNumText.text = "select : " + _blockPartsClassArr[i].BlockPartsNum;
            }
          }

          _historyManager.SetHistoryFunc();

          // Both branches stop after the first hit, and the playing status is written only when it
          // is not already Playing.
          if (DataManager.Instance.GetNuriePlayingStatusFunc(StatusManager.SelectNurieAssetNum1St) == DataManager.NuriePlayingStatus.Playing)
          {
            break;
          }


          DataManager.Instance.SetNuriePlayingStatusFunc(StatusManager.SelectNurieAssetNum1St, (int)DataManager.NuriePlayingStatus.Playing);

          break;
        }
      }
    }

    // タップ時の効果音をPlay.
    SoundManager.Instance.PlayDrawSeFunc();

    // ゲームクリアかどうかを判定
    if (_nurieManager.JudgeIsGameClearFunc())
    {
      _nurieManager.GameClearFunc();
    }
  }


  /// <summary>
  /// Looks up children by the names blockParts1 to blockPartsN, where N is the child count, so
  /// index i holds part i + 1 whatever the sibling order. A name that is not found makes Find
  /// return null, and the GetComponent call then throws.
  /// </summary>
  void SetBlockPartsClassArrFun()
  {
    GameObject blockPartsRootGo = _rootGo.transform.Find("BlockPartsRootGo").gameObject;
    _blockPartsClassArr = new BlockPartsClass[blockPartsRootGo.transform.childCount];

    Font font = null;
    // In debug mode each part gets a red number label at its centre, which DebugShowBlockPartsNum
    // toggles later.
    if (StatusManager.IsDebug)
    {
      _debugBlockPartsTextGo = new GameObject[blockPartsRootGo.transform.childCount];
      font = Font.CreateDynamicFontFromOSFont("Arial", 40);
    }

    for (int i = 0; i < blockPartsRootGo.transform.childCount; i++)
    {
      int blockPartsNum = i + 1;
      BlockPartsClass blockPartsClass = blockPartsRootGo.transform.Find("blockParts" + blockPartsNum).GetComponent<BlockPartsClass>();
      _blockPartsClassArr[i] = blockPartsClass;

      if (StatusManager.IsDebug)
      {
        _debugBlockPartsTextGo[i] = new GameObject("text");
        _debugBlockPartsTextGo[i].transform.SetParent(blockPartsClass.transform);
        _debugBlockPartsTextGo[i].transform.localPosition = Vector3.zero;
        _debugBlockPartsTextGo[i].transform.localScale = Vector3.one;
        Text text = _debugBlockPartsTextGo[i].AddComponent<Text>();
        text.font = font;
        text.fontSize = 40;
        text.text = blockPartsNum.ToString();
        text.color = Color.red;
        text.raycastTarget = false;
        text.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 60);
      }
    }
  }

  /// <summary>
  /// The saved array is indexed like the part array, and -1 entries mean unpainted, so those parts
  /// are left as they are. The background color is set even when no save exists.
  /// </summary>
  public void RestorationBlockPartsFunc()
  {
    Debug.Log("RestorationBlockPartsFunc ");
    int[] saveDataBlockPartsColorNumArr = DataManager.Instance.GetBlockPartsColorNumArr(StatusManager.SelectNurieAssetNum1St);
    Debug.Log("saveDataBlockPartsColorNumArr : " + saveDataBlockPartsColorNumArr);
    if (saveDataBlockPartsColorNumArr != null)
    {
      for (int i = 0; i < _blockPartsClassArr.Length; i++)
      {
        int colorNum = saveDataBlockPartsColorNumArr[i];
        if (colorNum != -1)
        {
          _nurieColorManager.ChangeColorNumFunc(colorNum);
          _blockPartsClassArr[i].ColorNum = colorNum;
          _blockPartsClassArr[i].Image.color = _nurieColorManager.NurieColorArr[colorNum];
        }
      }
    }

    _nurieManager.ImageNurieBg.color = _nurieColorManager.NurieBgColor;
  }

  /// <summary>
  /// クリアしたかどうか判定する
  /// </summary>
  /// <returns></returns>
  public bool JudgeIsGameClearFunc()
  {
    return false;
  }

  /// <summary>
  /// ブロックパーツが重なってるかどうかの情報をテキストから引っ張ってきて設定する
  /// </summary>
  /// <param name="assetBundle"></param>
  /// <returns></returns>
  public IEnumerator SetBlockPartsContactStrToArrFunc(AssetBundle assetBundle)
  {
    // 重なりの情報を格納したtext
    string blockPartsName = "nurieBlockPartsInfo" + StatusManager.SelectNurieAssetNum1St;
    // The bundle asset is loaded here only for logging; the table actually used comes from the
    // server request below.
    Debug.Log("assetBundle : " + assetBundle);
    Debug.Log("assetBundle.LoadAsset<TextAsset>(blockPartsName) : " + assetBundle.LoadAsset<TextAsset>(blockPartsName));

    string contactTextName = "blockPartsInfo" + StatusManager.SelectNurieAssetNum1St;

    // BlockContactInfoDownloaded receives the response and is the only writer of the text polled
    // below.
    var request = new BestHTTP.HTTPRequest(
      new System.Uri(
        StatusManager.ServerBaseNurieURL
        + StatusManager.ServerDir + "/json/game/nurie/nurieBlockPartsInfo"
        + StatusManager.SelectNurieAssetNum1St + ".txt"
      ),
      BlockContactInfoDownloaded
    )
    { Tag = contactTextName };
    request.Send();

    // Waits until the download callback fills the text; on any failure (an empty body included)
    // the callback shows the quit-only error dialog instead and this loop keeps waiting.
    while (string.IsNullOrEmpty(_blockPartsContactStr))
    {
      yield return null;
    }

    // One row per line; an empty line (e.g. after a final newline) leaves its row null.
    string[] blockPartsStrArr = _blockPartsContactStr.Split('\n');
    // There is one row per line, so row y describes part y + 1, as BlinkContactSameColorManager
    // expects.
    _blockPartsContactInfoArr = new int[blockPartsStrArr.Length][];
    for (int y = 0; y < blockPartsStrArr.Length; y++)
    {
      // 改行文字は消しておく
      blockPartsStrArr[y] = blockPartsStrArr[y].Replace("\n", "");

      // 改行文字除去後の文字列が空だったら終了
      // 空文字が存在したときはsplitで余分に空文字が入る。
      if (string.IsNullOrEmpty(blockPartsStrArr[y]))
      {
        continue;
      }

      // 各行の:以降をさらに/ごとに分ける
      string[] splitColonAfterArr = blockPartsStrArr[y].Split(':')[1].Split('/');

      // Each line has the form label:a/b/c, and only the text between the first and second colon
      // is used. Empty fields stay 0, so 3:1/5/ gives {1, 5, 0}, and the blink step skips the 0.
      _blockPartsContactInfoArr[y] = new int[splitColonAfterArr.Length];
      for (int x = 0; x < splitColonAfterArr.Length; x++)
      {
        if (string.IsNullOrEmpty(splitColonAfterArr[x]))
        {
          continue;
        }

        _blockPartsContactInfoArr[y][x] = System.Convert.ToInt32(splitColonAfterArr[x]);
      }
    }

    // The table goes to NurieManager only after every row is parsed, and the blink lookup reads it
    // from there.
    _nurieManager.BlockPartsContactInfoArr = _blockPartsContactInfoArr;
  }


  /// <summary>
  /// Only a finished request with a success status and a non-empty body stores the text. Every
  /// other listed outcome logs and shows the error dialog, and states not listed here do nothing.
  /// </summary>
  void BlockContactInfoDownloaded(BestHTTP.HTTPRequest req, BestHTTP.HTTPResponse resp)
  {
    string error = "";
    string name = "nurieBlockParts";

    switch (req.State)
    {
      // The request finished without any problem.
      case BestHTTP.HTTPRequestStates.Finished:
        if (resp.IsSuccess && !string.IsNullOrEmpty(resp.DataAsText))
        {// Everything went as expected!
          _blockPartsContactStr = resp.DataAsText;
        }
        else
        {// Something went wrong or not expected 
          Debug.Log("req : " + req.Uri);
          Debug.LogWarning(string.Format("Request finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}",
            resp.StatusCode,
            resp.Message,
            resp.DataAsText));
          error = name + " json load error.\n";
          StatusManager.Instance.ShowCommonDialogFunc(error, true);
        }
        break;

      // There was an error processing the request.
      case BestHTTP.HTTPRequestStates.Error:
        Debug.LogError("Request Finished with Error! "
          + (req.Exception != null ?
                req.Exception.Message + "\n" + req.Exception.StackTrace :
                "No Exception"));
        error = name + " load error.\n";
        StatusManager.Instance.ShowCommonDialogFunc(error, true);
        break;

      // The request aborted before any part of it could be completely processed.
      // Usually because of the user called Abort() on a request.
      case BestHTTP.HTTPRequestStates.Aborted:

        Debug.LogWarning("Request Aborted!");
        error = name + " Request Aborted!";
        StatusManager.Instance.ShowCommonDialogFunc(error, true);
        break;

      // Connecting to the server is timed out.
      case BestHTTP.HTTPRequestStates.ConnectionTimedOut:
        Debug.LogError("Connection Timed Out!");
        error = name + "Connection Timed Out!";
        StatusManager.Instance.ShowCommonDialogFunc(error, true);
        break;

      // The request didn't finished in the given time.
      case BestHTTP.HTTPRequestStates.TimedOut:
        Debug.LogError("Processing the request Timed Out!");
        error = name + "Processing the request Timed Out!";
        StatusManager.Instance.ShowCommonDialogFunc(error, true);
        break;
    }
  }


  /// <summary>
  /// 選択された色を次の状態に変更する
  /// </summary>
  /// <param name="blockPartsNum">ブロックパーツ番号</param>
  void SetNextNurieColorNumFunc(int blockPartsNum)
  {
    // The parameter is the array index, not the 1-based part number. An unpainted part (-1) starts
    // at 0; otherwise the number goes up by one and wraps, so with 5 default colors, 4 becomes 0.
    int colorNum = _blockPartsClassArr[blockPartsNum].ColorNum;
    Debug.Log("1 colorNum : " + colorNum);
    if (colorNum == -1)
    {
      colorNum = 0;
    }
    else
    {
      colorNum++;
      if (colorNum > _nurieColorManager.DefColorArr.Length - 1)
      {
        colorNum = 0;
      }
    }
    Debug.Log("2 colorNum : " + colorNum);
    _blockPartsClassArr[blockPartsNum].ColorNum = colorNum;
  }

  /// <summary>
  /// 触ったブロックと重なるブロックを点滅する
  /// </summary>
  /// <param name="blockPartsClass">触ったブロック</param>
  void BlinkContactBlockArrFunc(BlockPartsClass blockPartsClass)
  {
    Debug.Log("blinkContactBlockArrFunc blockPartsClass.BlockPartsNum : " + blockPartsClass.BlockPartsNum);

    _blinkContactSameColorManager.BlinkContactBlockArrFunc(blockPartsClass);
  }

  /// <summary>
  /// ブロックパーツへの色の当て込みをする
  /// </summary>
  public void AttachColorFromColorEditModeFunc()
  {
    // Paints every colored part from its ColorNum; unpainted parts (-1) keep their current image
    // color.
    Debug.Log("AttachColorFromColorEditModeFunc");
    int blockPartsClassArrLength = _blockPartsClassArr.Length;
    for (int i = 0; i < blockPartsClassArrLength; i++)
    {
      int colorNum = _blockPartsClassArr[i].ColorNum;
      Color color = Color.white;
      if (colorNum != -1)
      {
        color = _nurieColorManager.NurieColorArr[colorNum];
        // Color.whiteだった場合は描画しない仕様になっているのでその場合254/255の色を代入する
        if (color == Color.white)
        {
          // 127/255 * 2 equals 254/255, about 0.996, so the grey is just below pure white.
          float val = 127f / 255 * 2;
          color = new Color(val, val, val, 255);
        }

        _blockPartsClassArr[i].Image.color = color;
      }
    }
  }

  /// <summary>
  /// Clears every part to -1 with the background color and saves an array of all -1 for the current
  /// picture.
  /// </summary>
  public void ResetGameFunc()
  {
    int[] colorNumArr = new int[_blockPartsClassArr.Length];

    for (int i = 0; i < _blockPartsClassArr.Length; i++)
    {
      _blockPartsClassArr[i].ColorNum = -1;
      _blockPartsClassArr[i].Image.color = _nurieColorManager.NurieBgColor;

      // 保存したデータを更新する
      colorNumArr[i] = _blockPartsClassArr[i].ColorNum;
    }

    DataManager.Instance.SetBlockPartsColorNumArr(StatusManager.SelectNurieAssetNum1St, colorNumArr);
  }

  // ブロックパーツの色をすべてブロックパーツの本来の色に変更する
  public void SetAllBlockPartsColorNumToDrawColorFunc()
  {
    // Unlike AttachColorFromColorEditModeFunc, this applies pure white as it is.
    for (int i = 0; i < _blockPartsClassArr.Length; i++)
    {
      int colorNum = _blockPartsClassArr[i].ColorNum;

      if (colorNum != -1)
      {
        Debug.Log("colorNum : " + colorNum);

        Color color = _nurieColorManager.NurieColorArr[colorNum];
        _blockPartsClassArr[i].Image.color = color;
      }
    }
  }

  /// <summary>
  /// ブロックパーツ番号が記載されたテキストの表示・非表示を切り替える
  /// </summary>
  public void DebugShowBlockPartsNum()
  {
    // The first label's state decides the new state for all of them, so mixed states become
    // uniform. The labels exist only if debug mode was on during InitFunc.
    if (StatusManager.IsDebug)
    {
      bool activeVal = !_debugBlockPartsTextGo[0].activeSelf;
      for (int i = 0; i < _debugBlockPartsTextGo.Length; i++)
      {
        _debugBlockPartsTextGo[i].SetActive(activeVal);
      }

    }
  }

}
