/*
 * Switches a hint view for the coloring board on and off from two buttons that share one handler.
 * Turning hint mode on hides every colored block except those that touch a same-colored neighbour,
 * shows the uncolored blocks with their outlines, and writes both counts to the hint text. Turning
 * it off shows all blocks again and hides every outline. While hint mode is on, Update blinks the
 * outlines of the uncolored blocks for a few toggles.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HintManager : MonoBehaviour
{
    [SerializeField]
    private GameObject _hintUIRootGo;
    [SerializeField]
    private Text _hintText;
    [SerializeField]
    private Button _btnHint;
    [SerializeField]
    private Button _btnClose;

    /// <summary>
    /// Holds the current on/off state; GetHintBlockFunc sets IsHintMode to the same value.
    /// </summary>
    private bool _isHintMode;

    public bool IsHintMode;
    private NurieManager _nurieManager;
    private BlockPartsManager _blockPartsManager;
    private BlinkContactSameColorManager _blinkContactSameColorManager;

    /// <summary>
    /// Blink state: time since the last toggle, whether blinking is running, the outlines to blink,
    /// and how many toggles have happened so far.
    /// </summary>
    private float _waitBlinkLineDeltaTime;
    private bool _isBlinkLine;
    private GameObject[] _blinkLineGoArr;
    private int _blinkLineCnt;

    // Start is called before the first frame update
    void Start()
    {
        // All three managers are looked up on this same GameObject.
        _nurieManager = GetComponent<NurieManager>();
        _blockPartsManager = GetComponent<BlockPartsManager>();
        _blinkContactSameColorManager = GetComponent<BlinkContactSameColorManager>();

        _hintUIRootGo.SetActive(false);

        //ボタンに関数追加
        _btnHint.onClick.AddListener(() =>
        {
            SoundManager.Instance.PlayClickSeFunc();
            ChangeHintModeFunc();
        });
        _btnClose.onClick.AddListener(() =>
        {
            SoundManager.Instance.PlayClickSeFunc();
            ChangeHintModeFunc();
        });
    }


    // Update is called once per frame
    private void Update()
    {
        if (_isBlinkLine)
        {
            _waitBlinkLineDeltaTime += Time.deltaTime;
            // Every 0.5 seconds each outline flips its active state. Because the check comes after
            // the increment, blinking stops after four flips, so outlines that started active end
            // active after about two seconds.
            if (_waitBlinkLineDeltaTime > 0.5f)
            {
                _waitBlinkLineDeltaTime = 0;
                _blinkLineCnt++;
                for (int i = 0; i < _blinkLineGoArr.Length; i++)
                {
                    _blinkLineGoArr[i].SetActive(!_blinkLineGoArr[i].activeSelf);
                }
            }
            if (_blinkLineCnt > 3)
            {
                _isBlinkLine = false;
            }
        }
    }

    /// <summary>
    /// Clears the blink state first, so a press during blinking stops it. The outline list must
    /// start empty because GetHintBlockFunc appends to it.
    /// </summary>
    private void ChangeHintModeFunc()
    {
        _isBlinkLine = false;
        _waitBlinkLineDeltaTime = 0;
        _blinkLineCnt = 0;
        _blinkLineGoArr = new GameObject[0];

        _isHintMode = !_isHintMode;

        _blinkContactSameColorManager.ResetBlinkFunc();

        _hintUIRootGo.SetActive(_isHintMode);

        int[] hintBlockArr = GetHintBlockFunc(_isHintMode);
        int contactBlockCnt = hintBlockArr[0];
        int noneColorBlockCnt = hintBlockArr[1];
        // When hint mode is turned off, both counts are zero, but the panel is already hidden by
        // then.
        _hintText.text = "同じ色が" + contactBlockCnt + "箇所隣合っています\n";
        _hintText.text += "塗り残しが" + noneColorBlockCnt + "個あります";
        _hintText.color = Color.white;
        // Blinking starts only when turning hint mode on finds uncolored blocks, because turning
        // it off never adds outlines.
        if (_blinkLineGoArr.Length != 0)
        {
            _isBlinkLine = true;
        }
    }

    /// <summary>
    /// Returns the same-colour contact count and the uncolored count, in that order. When
    /// isHintMode is false, it makes every block visible again and returns both counts as zero.
    /// </summary>
    private int[] GetHintBlockFunc(bool isHintMode)
    {
        IsHintMode = isHintMode;
        BlockPartsClass[] blockPartsClassArr = _blockPartsManager.GetBlockPartsClassArrFunc();

        int contactBlockCnt = 0;
        int noneColorBlockCnt = 0;
        int[] contactBlockCntAndnoneColorBlockCnt = { contactBlockCnt, noneColorBlockCnt };

        if (IsHintMode)
        {
            GameObject[] contactBlockGoArr = new GameObject[0];
            int[][] blockPartsContactInfoArr = _nurieManager.BlockPartsContactInfoArr;
            for (int i = 0; i < blockPartsClassArr.Length; i++)
            {
                BlockPartsClass blockPartsClass = blockPartsClassArr[i];
                // A ColorNum of -1 marks an uncolored block, and its outline is found from its
                // 1-based BlockPartsNum.
                if (blockPartsClass.ColorNum == -1)
                {
                    noneColorBlockCnt++;
                    blockPartsClass.gameObject.SetActive(true);
                    GameObject line = _nurieManager.LineBlockPartsGoArr[blockPartsClass.BlockPartsNum - 1];
                    System.Array.Resize(ref _blinkLineGoArr, _blinkLineGoArr.Length + 1);
                    _blinkLineGoArr[_blinkLineGoArr.Length - 1] = line;
                    line.SetActive(true);
                    continue;
                }
                blockPartsClass.gameObject.SetActive(false);
                for (int j = 0; j < blockPartsContactInfoArr[i].Length; j++)
                {
                    // Contact entries hold 1-based block numbers, with 0 meaning no neighbour, so
                    // an entry of 3 points to blockPartsClassArr[2].
                    if (blockPartsContactInfoArr[i][j] != 0)
                    {
                        int contactBlockNum = blockPartsContactInfoArr[i][j] - 1;
                        Debug.Log("contactBlockNum : " + contactBlockNum);

                        // Each block is counted once, however many same-coloured neighbours it
                        // has; a block with two matching neighbours still adds 1.
                        if (blockPartsClass.ColorNum == blockPartsClassArr[contactBlockNum].ColorNum)
                        {
                            //重複してるやつは追加しない
                            if (!contactBlockGoArr.Contains(blockPartsClass.gameObject))
                            {
                                System.Array.Resize(ref contactBlockGoArr, contactBlockGoArr.Length + 1);
                                contactBlockGoArr[contactBlockGoArr.Length - 1] = blockPartsClass.gameObject;
                            }
                            //接触個所確認
                            blockPartsClass.gameObject.SetActive(true);
                        }
                    }
                }
            }
            contactBlockCntAndnoneColorBlockCnt[0] = contactBlockGoArr.Length;
            contactBlockCntAndnoneColorBlockCnt[1] = noneColorBlockCnt;
            Debug.Log("contactBlockCnt : " + contactBlockCnt);
        }
        else
        {
            // Turning hint mode off shows every block and hides every outline, matching blocks to
            // outlines by array position.
            for (int i = 0; i < blockPartsClassArr.Length; i++)
            {
                blockPartsClassArr[i].gameObject.SetActive(true);
                _nurieManager.LineBlockPartsGoArr[i].gameObject.SetActive(false);
            }
        }
        return contactBlockCntAndnoneColorBlockCnt;
    }
}
