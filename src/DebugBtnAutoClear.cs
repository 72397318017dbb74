/*
 * Colours every block part with one of four colours so that no two touching parts share a colour,
 * using a backtracking search that a button click starts. The click runs SetGOArrFunc, which
 * gathers the parts, paints them white, resets the search state and calls CheckCorrectFunc. Each
 * call of CheckCorrectFunc keeps, changes or gives up one part's colour, then calls itself again,
 * either at once or through DelayMethod. Update reads the shared step counters and, when the
 * search stalls, moves it back twenty parts and restarts it. ClearFunc and SearchColorNumFunc form
 * a separate search that compares the colours shown on screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DebugBtnAutoClear : MonoBehaviour
{

    [SerializeField]
    NurieManager _nurieManager;

    [SerializeField]
    GameObject _blockPartsRootGO;

    NurieColorManager _nurieColorManager;
    Color[] _colorArr;
    Button _button;

    /// <summary>
    /// Zero-based index of the part being searched; it equals the part count once every part is
    /// coloured.
    /// </summary>
    [SerializeField]
    int _blockNum;
    BlockPartsClass[] _blockPartsInfoArr;

    GameObject[] _blockPartsGOArr;

    /// <summary>
    /// For each part, four flags marking the colour indices already tried there.
    /// </summary>
    [SerializeField]
    bool[][] _blockPartsCheckedColorBoolArr;
    /// <summary>
    /// For each part, the chosen colour index from 0 to 3, or -1 while the part is uncoloured.
    /// </summary>
    int[] _blockPartsSetColorNumArr;

    int _stageNum;

    int _debugNum;
    int _debugNum2;

    /// <summary>
    /// Holds the last 30 values of _blockNum, oldest first; it starts as zeros, so its minimum
    /// stays 0 for the first 30 steps.
    /// </summary>
    [SerializeField]
    int[] _blockNumArr;
    [SerializeField]
    int _cntLoop;

    DateTime _startTime;
    DateTime _endTime;

    /// <summary>
    /// For each part index, how often that part has been the deepest in the window.
    /// </summary>
    int[] _checkCorrectCnt;

    /// <summary>
    /// Largest number of contact entries that any part has.
    /// </summary>
    [SerializeField]
    int _checkCorrectBlockPartsIntsMaxLength;

    [SerializeField]
    int _maxCheckBlockNum;

    [SerializeField]
    int _maxOldCheckBlockNum;
    /// <summary>
    /// This value only rises: it is raised to the window minimum whenever that minimum is higher.
    /// </summary>
    [SerializeField]
    int _minCheckBlockNum;
    [SerializeField]
    int _minOldCheckBlockNum;

    float _deltaTime;

    bool _isComplete;

    /// <summary>
    /// 前後左右の隣接情報
    /// </summary>
    int[][] _blockPartsContactInfoArr;

    BlockPartsManager _blockPartsManager;

    BlockPartsClass[] _blockPartsClassArr;

    // Start is called before the first frame update
    void Start()
    {
        _button = GetComponent<Button>();
        _button.onClick.AddListener(OnClickFunc);

        _blockPartsRootGO = GameObject.Find("BlockPartsRootGo");

        _blockNum = 1;

        _stageNum = StatusManager.SelectNurieAssetNum1St;

        _debugNum = 0;
        _debugNum2 = 0;

        _blockNumArr = new int[30];

        _cntLoop = 0;
        _startTime = DateTime.Now;

        _blockPartsManager = FindObjectOfType<BlockPartsManager>();

        _nurieColorManager = FindObjectOfType<NurieColorManager>();
    }

    // Update is called once per frame
    void Update()
    {

        // Update only watches for a stalled search; it does nothing until the fill has started or
        // while the last step reached a deeper part, and stops once every part is coloured.
        if (_isComplete == true)
        {
            return;
        }

        if (_cntLoop == 0)
        {
            return;
        }

        // Only searches over at least 100 parts are watched.
        if (_blockPartsGOArr.Length < 100)
        {
            return;
        }

        _deltaTime += Time.deltaTime;


        bool isLoop = false;
        if (_deltaTime > 5 && _minOldCheckBlockNum == _minCheckBlockNum)
        {
            isLoop = true;

            Debug.LogError("Update isLoop : " + isLoop);
        }

        if (_cntLoop > _checkCorrectBlockPartsIntsMaxLength + 1 || isLoop == true)
        {
            _cntLoop = 0;
            _deltaTime = 0;
            // Backs off only if the lowest index has not fallen since the last frame. Example:
            // _blockNum 57 becomes 37 and parts 38 onward are cleared, while part 37 keeps its
            // colour and tried flags; 12 would give -8, which is clamped to 1.
            if (_minOldCheckBlockNum <= _minCheckBlockNum)
            {
                _blockNum -= 20;
                if (_blockNum < 1)
                {
                    _blockNum = 1;
                }


                // The deepest index is lowered as well, so passing 37 again counts as new
                // progress.
                _maxCheckBlockNum = _blockNum;

                ResetColorArrFunc(_blockNum + 1);

                // A step still waiting in a coroutine is stopped, so only one search chain runs.
                StopAllCoroutines();

                CheckCorrectFunc();
                return;
            }
        }
        // The five seconds count from the last change in the lowest recent part index.
        if (_minOldCheckBlockNum != _minCheckBlockNum)
        {
            _deltaTime = 0;
        }
        _minOldCheckBlockNum = _minCheckBlockNum;
        _maxOldCheckBlockNum = _maxCheckBlockNum;
    }

    /// <summary>
    /// リセットする
    /// </summary>
    void SetGOArrFunc()
    {

        // Needs the managers found in Start; the part info, colour table and contact lists are
        // read again on every click.
        _blockPartsRootGO = GameObject.Find("BlockPartsRootGo");
        _blockPartsClassArr = _blockPartsManager.GetBlockPartsClassArrFunc();

        _colorArr = _nurieColorManager.GetNurieColorArrFunc();

        _blockPartsContactInfoArr = _blockPartsManager.GetBlockPartsContactInfoArrFunc();

        int[] checkCorrectBlockPartsIntsArr = new int[0];


        _startTime = DateTime.Now;

        _blockPartsGOArr = new GameObject[0];

        int childCount = _blockPartsRootGO.transform.childCount;

        // Children are looked up as blockParts1, blockParts2 and so on; a missing name is skipped,
        // so a part's array index is its position among the names found.
        for (int i = 0; i < childCount; i++)
        {
            Transform blockTrans = _blockPartsRootGO.transform.Find("blockParts" + (i + 1));
            if (blockTrans)
            {
                Array.Resize(ref _blockPartsGOArr, _blockPartsGOArr.Length + 1);
                _blockPartsGOArr[_blockPartsGOArr.Length - 1] = blockTrans.gameObject;
                _blockPartsGOArr[_blockPartsGOArr.Length - 1].GetComponent<Image>().color = Color.white;
                _blockPartsClassArr[_blockPartsGOArr.Length - 1] = blockTrans.GetComponent<BlockPartsClass>();
                _blockPartsClassArr[_blockPartsGOArr.Length - 1].ColorNum = -1;

                Array.Resize(ref checkCorrectBlockPartsIntsArr, checkCorrectBlockPartsIntsArr.Length + 1);
                checkCorrectBlockPartsIntsArr[checkCorrectBlockPartsIntsArr.Length - 1] = _blockPartsContactInfoArr[(checkCorrectBlockPartsIntsArr.Length) - 1].Length;
            }
        }

        // Max throws on an empty array, so at least one part must be found.
        _checkCorrectBlockPartsIntsMaxLength = checkCorrectBlockPartsIntsArr.Max();

        Debug.Log("_checkCorrectBlockPartsIntsMaxLength : " + _checkCorrectBlockPartsIntsMaxLength);


        _checkCorrectCnt = new int[_blockPartsGOArr.Length];

        int arrLength = _blockPartsGOArr.Length;
        _blockPartsCheckedColorBoolArr = new bool[arrLength][];
        _blockPartsSetColorNumArr = new int[arrLength];
        for (int i = 0; i < arrLength; i++)
        {
            _blockPartsSetColorNumArr[i] = -1;
            _blockPartsCheckedColorBoolArr[i] = new bool[4];
            for (int j = 0; j < 4; j++)
            {
                _blockPartsCheckedColorBoolArr[i][j] = false;
            }
        }

        // Part 0 starts with colour 0 marked as tried, so the first step skips colour 0 there.
        // With no neighbour coloured yet, the lowest untried colour is 1, and part 0 is painted
        // colour 1.
        _blockPartsSetColorNumArr[0] = 0;

        _blockPartsCheckedColorBoolArr[0][0] = true;

        _blockNum = 0;

        CheckCorrectFunc();
    }

    /// <summary>
    /// Performs one search step for part _blockNum and chains to the next step; all search state
    /// lives in the fields.
    /// </summary>
    void CheckCorrectFunc()
    {
        if (_isComplete == true)
        {
            return;
        }

        _cntLoop++;

        // Shifts the window left and appends the current index: a window ending in 4, 5, 6 with
        // _blockNum 7 ends in 5, 6, 7.
        int[] newArr = new int[_blockNumArr.Length];

        Array.Copy(_blockNumArr, 1, newArr, 0, _blockNumArr.Length - 1);
        _blockNumArr = newArr;

        _blockNumArr[_blockNumArr.Length - 1] = _blockNum;

        // A negative index means the search stepped back past part 0; the current colouring is
        // painted, the editor is paused and the search stops.
        if (_blockNum < 0)
        {
            Debug.LogError("無限ループ 2");

            for (int i = 0; i < _blockPartsGOArr.Length; i++)
            {
                Debug.Log("_blockPartsSetColorNumArr[" + i + "] : " + _blockPartsSetColorNumArr[i]);

                // Parts without a colour (-1) are shown white.
                Color color = _blockPartsSetColorNumArr[i] == -1 ? Color.white : _colorArr[_blockPartsSetColorNumArr[i]];

                _blockPartsGOArr[i].GetComponent<Image>().color = color;
                _blockPartsClassArr[i].ColorNum = _blockPartsSetColorNumArr[i];
            }

            Debug.Break();

            return;
        }


        int cntAllChecked = 0;

        // Past the last part every entry holds a colour, so all parts are painted and the time
        // since the click is logged.
        if (_blockNum >= _blockPartsGOArr.Length)
        {
            StopAllCoroutines();

            for (int i = 0; i < _blockPartsSetColorNumArr.Length; i++)
            {
                Color color = _colorArr[_blockPartsSetColorNumArr[i]];

                _blockPartsGOArr[i].GetComponent<Image>().color = color;
                _blockPartsClassArr[i].ColorNum = _blockPartsSetColorNumArr[i];
            }
            _isComplete = true;

            Debug.Log("CheckCorrectFunc 完了");

            _endTime = DateTime.Now;

            TimeSpan elapseTime = _endTime - _startTime;
            Debug.LogWarning("_startTime : " + _startTime);
            Debug.LogWarning("_endTime : " + _endTime);
            Debug.LogWarning("elapseTime : " + elapseTime);
            return;
        }




        for (int i = 0; i < _blockPartsCheckedColorBoolArr[_blockNum].Length; i++)
        {
            if (_blockPartsCheckedColorBoolArr[_blockNum][i] == true)
            {
                cntAllChecked += 1;
            }
        }

        // All four colours were tried here. This part and every later part are cleared, and the
        // search returns to the previous part, whose tried flags stay set so it moves on to
        // another colour.
        if (cntAllChecked == 4)
        {
            Debug.LogError("CheckCorrectFunc ------ cntAllChecked Reset  _blockNum : " + _blockNum);

            ResetColorArrFunc(_blockNum);




            _blockNum--;

            CheckCorrectFunc();
            return;
        }

        // Reaching a deeper part restarts the step count, so Update only counts steps without
        // progress.
        if (_maxCheckBlockNum < _blockNumArr.Max())
        {
            _maxCheckBlockNum = _blockNumArr.Max();
            _cntLoop = 0;
        }

        if (_minCheckBlockNum < _blockNumArr.Min())
        {
            _minCheckBlockNum = _blockNumArr.Min();
        }

        if (_blockNumArr.Max() < _checkCorrectCnt.Length)
        {
            _checkCorrectCnt[_blockNumArr.Max()]++;

            // When one part has been the deepest too often, the counts are cleared and the search
            // tries to jump back to a touching part that has the current part's colour.
            if (_checkCorrectCnt[_blockNumArr.Max()] > _checkCorrectBlockPartsIntsMaxLength)
            {
                _cntLoop = 0;
                int oldMin = _blockNumArr.Min();
                int oldMax = _blockNumArr.Max();
                for (int i = 0; i < _checkCorrectCnt.Length; i++)
                {
                    _checkCorrectCnt[i] = 0;
                }

                if (oldMax - oldMin < _blockPartsGOArr.Length)

                {
                    int[] contactNumberArr = new int[0];

                    // Contact entries are part numbers starting at 1, with 0 meaning no neighbour.
                    // The smallest matching number minus one becomes _blockNum: matches 12 and 9
                    // give index 8, and indices 9 onward are cleared.
                    foreach (int targetNum in _blockPartsContactInfoArr[oldMax])
                    {
                        if (targetNum == 0) continue;
                        Color thisColor = _blockPartsGOArr[_blockNum].GetComponent<Image>().color;
                        GameObject targetGO = _blockPartsRootGO.transform.Find("blockParts" + targetNum).gameObject;
                        if (thisColor != Color.white && thisColor == targetGO.GetComponent<Image>().color)
                        {
                            Array.Resize(ref contactNumberArr, contactNumberArr.Length + 1);
                            contactNumberArr[contactNumberArr.Length - 1] = targetNum;
                        }
                    }
                    if (contactNumberArr.Length != 0)
                    {
                        _blockNum = contactNumberArr.Min() - 1;
                        ResetColorArrFunc(_blockNum + 1);


                        CheckCorrectFunc();
                        return;
                    }
                }
            }
        }

        // An uncoloured part first proposes colour 1.
        if (_blockPartsSetColorNumArr[_blockNum] == -1)
        {
            _blockPartsSetColorNumArr[_blockNum] = 1;
        }

        // Marks the colours used by coloured neighbours; entries of 0 and uncoloured neighbours
        // are skipped.
        int[] contactArr = _blockPartsContactInfoArr[_blockNum];

        bool[] isContactColorBoolArr = new bool[4];
        for (int i = 0; i < contactArr.Length; i++)
        {
            int targetNum = (contactArr[i]) - 1;
            if (targetNum < 0)
            {
                Debug.Log("CheckCorrectFunc contactArr[i] : " + contactArr[i]);

                Debug.Log("CheckCorrectFunc _blockNum : " + _blockNum + " ,i : " + i + " ,targetNum : " + targetNum);
                continue;
            }

            if (_blockPartsSetColorNumArr[targetNum] == -1)
            {
                continue;
            }

            isContactColorBoolArr[_blockPartsSetColorNumArr[targetNum]] = true;

        }

        // If the proposed colour clashes with no neighbour and has not been tried, it is kept and
        // the search advances in the same call chain, after clearing the next part and every part
        // after it.
        if (isContactColorBoolArr[_blockPartsSetColorNumArr[_blockNum]] == false && _blockNum < _blockPartsGOArr.Length)
        {
            if (_blockPartsCheckedColorBoolArr[_blockNum][_blockPartsSetColorNumArr[_blockNum]] == false)
            {
                int searchColorNum = _blockPartsSetColorNumArr[_blockNum];
                _blockPartsCheckedColorBoolArr[_blockNum][searchColorNum] = true;
                _blockPartsGOArr[_blockNum].GetComponent<Image>().color = _colorArr[searchColorNum];
                _blockPartsClassArr[_blockNum].ColorNum = searchColorNum;

                _blockNum += 1;
                ResetColorArrFunc(_blockNum);
                CheckCorrectFunc();
                return;
            }
        }

        // Otherwise the lowest colour that is neither tried here nor used by a neighbour is
        // chosen: tried {0} with neighbours using {1, 2} gives 3.
        int targetNumber = -1;
        for (int i = 0; i < isContactColorBoolArr.Length; i++)
        {
            if (_blockPartsCheckedColorBoolArr[_blockNum][i] == false)
            {
                if (isContactColorBoolArr[i] == false)
                {
                    targetNumber = i;
                    break;
                }
            }
        }

        // No colour is left, so this part and every later part are cleared and the previous part
        // is retried.
        if (targetNumber == -1)
        {
            ResetColorArrFunc(_blockNum);
            _blockNum -= 1;
            CheckCorrectFunc();
            return;
        }

        _blockPartsSetColorNumArr[_blockNum] = targetNumber;
        _blockPartsCheckedColorBoolArr[_blockNum][targetNumber] = true;

        _blockPartsGOArr[_blockNum].GetComponent<Image>().color = _colorArr[targetNumber];
        _blockPartsClassArr[_blockNum].ColorNum = targetNumber;

        _blockNum += 1;

        // WaitForSeconds resumes no earlier than the next frame, so this step ends instead of
        // nesting another call, and Update gets a frame to check for stalls.
        StartCoroutine(DelayMethod(0.00005f, () =>
        {
            CheckCorrectFunc();

        }));

    }

    /// <summary>
    /// Clears every part from arrNum to the end: no colour, a white image, ColorNum -1 and no
    /// colour tried. An arrNum at or past the part count clears nothing.
    /// </summary>
    void ResetColorArrFunc(int arrNum)
    {
        int objLength = _blockPartsCheckedColorBoolArr.Length;
        for (int i = arrNum; i < objLength; i++)
        {
            _blockPartsSetColorNumArr[i] = -1;
            _blockPartsGOArr[i].GetComponent<Image>().color = Color.white;
            _blockPartsClassArr[i].ColorNum = -1;

            for (int j = 0; j < 4; j++)
            {
                _blockPartsCheckedColorBoolArr[i][j] = false;
            }
        }
    }

    public void OnClickFunc()
    {
        SetGOArrFunc();
    }

    /// <summary>
    /// Passes the contact list of the part named with blockNum to SearchColorNumFunc; it returns
    /// when blockNum is past the end of _blockPartsInfoArr or no such child exists.
    /// </summary>
    void ClearFunc(int blockNum)
    {
        if (blockNum >= _blockPartsInfoArr.Length)
        {
            return;
        }

        Transform blockTrans = _blockPartsRootGO.transform.Find("blockParts" + blockNum);
        if (blockTrans == null)
        {
            return;
        }
        int[] numArr = _blockPartsContactInfoArr[blockNum];

        SearchColorNumFunc(numArr, blockTrans.gameObject);
    }

    /// <summary>
    /// While any listed neighbour shows the same on-screen colour, changes this part to the next
    /// colour in the cycle; otherwise it moves on to the next part.
    /// </summary>
    void SearchColorNumFunc(int[] numArr, GameObject go)
    {
        Debug.LogError("_blockNum : " + _blockNum);

        // _debugNum counts retries on the current part and _debugNum2 counts all calls; after 100
        // calls the editor is paused.
        _debugNum++;
        _debugNum2++;

        if (_debugNum2 > 100)
        {
            Debug.LogError("無限ループ");
            Debug.Break();
            return;
        }

        // After more than four retries the part is painted colour 0, marked uncoloured, and the
        // search steps back two parts.
        if (_debugNum > 4)
        {

            _debugNum = 0;

            go.GetComponent<Image>().color = _colorArr[0];
            _blockPartsClassArr[_blockNum].ColorNum = -1;

            _blockNum -= 2;
            ClearFunc(_blockNum);
        }

        bool isContact = false;

        Color colorGO = go.GetComponent<Image>().color;

        for (int i = 0; i < numArr.Length; i++)
        {
            int targetNumber = numArr[i];
            Transform targetTrans = _blockPartsRootGO.transform.Find("blockParts" + targetNumber);
            Color color = targetTrans.GetComponent<Image>().color;
            Debug.Log("SearchColorNumFunc go / targetGO : " + go.name + " / " + targetTrans.name);
            if (colorGO == color)
            {
                Debug.Log("SearchColorNumFunc color / NextColorFunc(color) : " + colorGO + " / " + NextColorFunc(colorGO));
                isContact = true;
            }
        }

        if (isContact == true)
        {
            go.GetComponent<Image>().color = NextColorFunc(colorGO);

            // Looks up the new colour's index so that ColorNum matches what is shown, or -1 if the
            // colour is not in the table.
            int colorNum = -1;
            for (int i = 0; i < _colorArr.Length; i++)
            {
                if (_colorArr[i] == go.GetComponent<Image>().color)
                {
                    colorNum = i;
                    break;
                }
            }

            _blockPartsClassArr[_blockNum].ColorNum = colorNum;
            SearchColorNumFunc(numArr, go);
        }
        else
        {
            _debugNum = 0;
            _blockNum++;
            ClearFunc(_blockNum);
        }
    }

    int GetColorNumFunc(Color color)
    {
        for (int i = 0; i < _colorArr.Length; i++)
        {
            if (_colorArr[i] == color)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// カラーNoから、カラー情報を取得する
    /// </summary>
    Color GetColorFunc(int colorNum)
    {
        return _colorArr[colorNum];
    }

    /// <summary>
    /// Steps the index by one and wraps after 3: 3 gives 0, and a colour missing from the table
    /// (-1) also gives 0.
    /// </summary>
    Color NextColorFunc(Color color)
    {
        int colorNum = GetColorNumFunc(color);
        colorNum += 1;
        if (colorNum > 3)
        {
            colorNum = 0;
        }

        return GetColorFunc(colorNum);
    }

    /// <summary>
    /// 指定秒待つメソッド
    /// </summary>
    IEnumerator DelayMethod(float waitTime, Action action)
    {
        yield return new WaitForSeconds(waitTime);
        action();
    }
}
