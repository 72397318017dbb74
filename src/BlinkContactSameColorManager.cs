/*
 * Makes block parts that overlap a tapped part blink. BlockPartsManager passes the tapped part to
 * BlinkContactBlockArrFunc, which looks up that part's contact row, hides the line objects of the
 * touching parts and fades the touching parts of the same color to transparent. Update then flips
 * their alpha every half second until they end visible. ResetBlinkFunc puts full alpha back on
 * every part. NurieManager, BlockPartsManager and HintManager are read from this same GameObject,
 * so InitFunc must run before a blink is requested.
 */
using Common.Manager;
using UnityEngine;
using UnityEngine.UI;

public class BlinkContactSameColorManager : MonoBehaviour
{
  float _waitBlinkDeltaTime = 0;
  float _waitBlinkLineDeltaTime = 0;

  int _blinkBlockPartsCnt = 0;
  bool _isBlinkBlockParts = false;

  GameObject[] _blinkBlockPartsGoArr;
  GameObject[] _blinkLineGoArr;

  NurieManager _nurieManager;
  BlockPartsManager _blockPartsManager;
  HintManager _hintManager;

  // Start is called before the first frame update
  void Start()
  {
    InitFunc();
  }

  public void InitFunc()
  {
    _nurieManager = GetComponent<NurieManager>();
    _blockPartsManager = GetComponent<BlockPartsManager>();
    _hintManager = GetComponent<HintManager>();
    _waitBlinkDeltaTime = 0;
    _blinkBlockPartsCnt = 0;
    _isBlinkBlockParts = false;
  }

  // Update is called once per frame
  void Update()
  {
    BlinkBlockPartsFun();
  }

  /// <summary>
  /// Each time more than 0.5 s has built up, the counter goes up by one and sets alpha 1 on odd
  /// counts and 0 on even counts. Counts 1, 2 and 3 give shown, hidden, shown, and the check after
  /// count 3 (&gt; 2) stops the blink, so the parts end visible after about 1.5 s.
  /// </summary>
  void BlinkBlockPartsFun()
  {
    if (_isBlinkBlockParts)
    {
      _waitBlinkDeltaTime += Time.deltaTime;

      if (_waitBlinkDeltaTime > .5f)
      {
        _waitBlinkDeltaTime = 0;
        _blinkBlockPartsCnt++;

        int alpha = _blinkBlockPartsCnt % 2 == 1 ? 1 : 0;

        for (int i = 0; i < _blinkBlockPartsGoArr.Length; i++)
        {
          Color col = _blinkBlockPartsGoArr[i].GetComponent<Image>().color;
          _blinkBlockPartsGoArr[i].GetComponent<Image>().color = new Color(col.r, col.g, col.b, alpha);
        }

        if (_blinkBlockPartsCnt > 1 * 2)
        {
          _isBlinkBlockParts = false;
        }
      }
    }
  }

  /// <summary>
  /// 選択されたブロックパーツと同じ色を選んでいる時、現在ロードされているブロックパーツ群で絵に重なっているパーツを点滅する
  /// </summary>
  /// <param name="blockPartsClass">選んだブロック</param>
  public void BlinkContactBlockArrFunc(BlockPartsClass blockPartsClass)
  {
    Debug.Log("BlinkContactBlockArrFunc _nurieManager.BlockPartsContactInfoArr : " + _nurieManager.BlockPartsContactInfoArr);
    // Contact rows are indexed by part number minus one, and each entry is a 1-based part number,
    // with 0 marking an empty slot in the parsed text; tapping part 3, for example, reads row 2.
    int[] contactBlockPartsArr = _nurieManager.BlockPartsContactInfoArr[blockPartsClass.BlockPartsNum - 1];
    BlockPartsClass[] blockPartsClassArr = _blockPartsManager.GetBlockPartsClassArrFunc();

    // 前回の残りがあるかもしれないので
    StopAllCoroutines();

    _waitBlinkDeltaTime = 0;
    _blinkBlockPartsCnt = 0;
    _blinkBlockPartsGoArr = new GameObject[0];
    _blinkLineGoArr = new GameObject[0];

    // Blinking starts whenever the row has entries, even if none of them shares the color; Update
    // then counts over an empty list.
    if (contactBlockPartsArr.Length != 0)
    {
      _isBlinkBlockParts = true;
    }

    int nurieColorNum = blockPartsClass.ColorNum;
    for (int i = 0; i < contactBlockPartsArr.Length; i++)
    {
      Debug.Log("contactBlockPartsArr[i] : " + contactBlockPartsArr[i]);
      if (contactBlockPartsArr[i] != 0)
      {
        int idx = contactBlockPartsArr[i] - 1;
        GameObject blockPartsGo = blockPartsClassArr[idx].gameObject;

        if (blockPartsGo)
        {
          int contactBlockPartsColorNum = blockPartsClassArr[idx].ColorNum;

          GameObject lineBlockPartsGo = _nurieManager.LineBlockPartsGoArr[idx].gameObject;
          System.Array.Resize(ref _blinkLineGoArr, _blinkLineGoArr.Length + 1);
          _blinkLineGoArr[_blinkLineGoArr.Length - 1] = lineBlockPartsGo;
          lineBlockPartsGo.SetActive(false);

          // Only touching parts already painted in the tapped part's color blink; -1 marks an
          // unpainted part, so two unpainted parts never match.
          if (
            contactBlockPartsColorNum == nurieColorNum
            && contactBlockPartsColorNum != -1
          )
          {
            Color col = blockPartsGo.GetComponent<Image>().color;

            blockPartsGo.GetComponent<Image>().color = new Color(col.r, col.g, col.b, 0);

            System.Array.Resize(ref _blinkBlockPartsGoArr, _blinkBlockPartsGoArr.Length + 1);
            _blinkBlockPartsGoArr[_blinkBlockPartsGoArr.Length - 1] = blockPartsGo;
          }
        }
      }
    }
  }

  /// <summary>
  /// ブロックパーツの点滅をリセットする
  /// </summary>
  public void ResetBlinkFunc()
  {
    // Walks NurieManager's part objects by index and uses the same index into LineBlockPartsGoArr,
    // so both arrays must line up.
    int blockPartsGoArrLen = _nurieManager.BlockPartsGoArr.Length;
    for (int i = 0; i < blockPartsGoArrLen; i++)
    {
      GameObject blockPartsGo = _nurieManager.BlockPartsGoArr[i];
      if (blockPartsGo)
      {
        Color col = blockPartsGo.GetComponent<Image>().color;
        blockPartsGo.GetComponent<Image>().color = new Color(col.r, col.g, col.b, 1);

        // ヒントモードじゃない場合はLineBlockPartsを非表示に
        if (!_hintManager.IsHintMode)
        {
          _nurieManager.LineBlockPartsGoArr[i].SetActive(false);
        }
      }
    }
  }

}
