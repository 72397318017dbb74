/*
 * Debug panel for daily bonus stamp progress, with fields for sheet number and total stamps, step
 * buttons, a decide button and a full reset. Each enable starts InitFunc, which waits for the
 * status data, fills the fields from the stored total and wires the buttons. The step buttons
 * change only the fields and the status text; stored values change only on decide or reset.
 * UpdateStatusFunc rewrites the sheet field from the stamp field, at seven stamps per sheet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// デイリースタンプシートの編集
/// </summary>
public class DebugEditDailySheet : MonoBehaviour
{
    [SerializeField]
    InputField _inputFieldSheetNum;

    [SerializeField]
    InputField _inputFieldStampNum;

    [SerializeField]
    Button _btnDecide;

    [SerializeField]
    Button _btnAllReset;

    [SerializeField]
    Text _textStatus;

    /// <summary>
    /// ボタン シートNo -1 押下
    /// </summary>
    [SerializeField]
    Button _btnSheetNumBack;

    /// <summary>
    /// ボタン シートNo +1 押下
    /// </summary>
    [SerializeField]
    Button _btnSheetNumNext;

    /// <summary>
    /// ボタン スタンプ -1 押下
    /// </summary>
    [SerializeField]
    Button _btnStampNumBack;

    /// <summary>
    /// ボタン スタンプ +1 押下
    /// </summary>
    [SerializeField]
    Button _btnStampNumNext;

    /// <summary>
    /// シートの最大数
    /// </summary>
    [SerializeField]
    int _maxSheetNum = 5;

    [SerializeField]
    Text _textMaxSheetNum;

    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// Initialisation runs again on every enable, and OnDisable stops it if it is still waiting.
    /// </summary>
    void OnEnable()
    {
        StartCoroutine(InitFunc());
    }

    IEnumerator InitFunc()
    {
        while (StatusManager.IsInit == false)
        {
            yield return null;
        }

        int stampNum = DataManager.Instance.GetDailyBonusStampTotalNumFunc();

        // Seven stamps make a sheet, so 16 stamps give sheet 2.
        int sheetNum = (int)Mathf.Floor((float)stampNum / 7);

        _inputFieldSheetNum.text = sheetNum.ToString();
        _inputFieldStampNum.text = stampNum.ToString();


        // Waits for the gallery data before the maximum sheet is computed.
        while (StatusManager.ReOrderSpecialGalleryDataArr == null)
        {
            yield return null;
        }


        GetSheetNumFunc();

        // Listeners are removed first so that enabling the panel again does not add a second copy.
        _btnDecide.onClick.RemoveAllListeners();
        _btnDecide.onClick.AddListener(() =>
        {
            SoundManager.Instance.PlayClickSeFunc();

            int sheetNum = GetSheetNumFunc();

            // Clears the completion flags of sheets 0 to 99, then marks sheets 0 through the
            // chosen sheet as complete; sheet 2 marks 0, 1 and 2.
            for (int i = 0; i < 100; i++)
            {
                DataManager.Instance.SetDailyBonusCompleteSheetNumFunc(i, false);
            }


            for (int i = 0; i <= sheetNum; i++)
            {
                DataManager.Instance.SetDailyBonusCompleteSheetNumFunc(i, true);
            }

            DataManager.Instance.SetDailyBonusCompleteSheetNumFunc(sheetNum, true);



            int stampNum = GetStampNumFunc();
            DataManager.Instance.SetDailyBonusStampTotalNumFunc(stampNum);

            stampNum = DataManager.Instance.GetDailyBonusStampTotalNumFunc();
            Debug.Log("stampNum : " + stampNum);
        });


        _btnSheetNumNext.onClick.RemoveAllListeners();
        _btnSheetNumNext.onClick.AddListener(() =>
        {
            SoundManager.Instance.PlayClickSeFunc();

            int sheetNum = GetSheetNumFunc();
            sheetNum++;
            // Clamped to the maximum; at the maximum the stamps become the maximum times 7, so 35
            // for a maximum of 5.
            if (sheetNum > _maxSheetNum)
            {
                sheetNum = _maxSheetNum;
            }

            Debug.Log("_maxSheetNum : " + _maxSheetNum);
            Debug.Log("sheetNum : " + sheetNum);

            int stampNum = GetStampNumFunc();
            stampNum += 7;

            if (sheetNum == _maxSheetNum)
            {
                stampNum = _maxSheetNum * 7;
            }

            _inputFieldSheetNum.text = sheetNum.ToString();
            _inputFieldStampNum.text = stampNum.ToString();

            UpdateStatusFunc();
        });

        _btnSheetNumBack.onClick.RemoveAllListeners();
        _btnSheetNumBack.onClick.AddListener(() =>
        {
            SoundManager.Instance.PlayClickSeFunc();

            int sheetNum = GetSheetNumFunc();
            int stampNum = GetStampNumFunc();

            sheetNum--;
            stampNum -= 7;
            // At sheet 0 or below both fields become 0, so sheet 1 with 10 stamps gives 0 and 0,
            // not 3.
            if (sheetNum <= 0)
            {
                sheetNum = 0;
                stampNum = 0;
            }

            _inputFieldSheetNum.text = sheetNum.ToString();
            _inputFieldStampNum.text = stampNum.ToString();

            UpdateStatusFunc();
        });

        _btnStampNumBack.onClick.RemoveAllListeners();
        _btnStampNumBack.onClick.AddListener(() =>
        {
            SoundManager.Instance.PlayClickSeFunc();

            int stampNum = GetStampNumFunc();
            stampNum--;
            if (stampNum < 0)
            {
                stampNum = 0;
            }

            _inputFieldStampNum.text = stampNum.ToString();

            UpdateStatusFunc();
        });

        _btnStampNumNext.onClick.RemoveAllListeners();
        _btnStampNumNext.onClick.AddListener(() =>
        {
            SoundManager.Instance.PlayClickSeFunc();

            int stampNum = GetStampNumFunc();
            stampNum++;
            // Stamps are capped at seven times the maximum sheet.
            if (stampNum > _maxSheetNum * 7)
            {
                stampNum = _maxSheetNum * 7;
            }

            _inputFieldStampNum.text = stampNum.ToString();

            UpdateStatusFunc();
        });


        _btnAllReset.onClick.RemoveAllListeners();
        _btnAllReset.onClick.AddListener(() =>
        {
            AllResetFunc();
        });

        UpdateStatusFunc();
    }

    /// <summary>
    /// ステータス表示を更新する
    /// </summary>
    void UpdateStatusFunc()
    {
        // Convert.ToInt32 throws on empty or non-numeric text, unlike the TryParse used by the
        // getters.
        int stampNum = System.Convert.ToInt32(_inputFieldStampNum.text);

        int sheetNum = (int)Mathf.Floor((float)stampNum / 7);
        _inputFieldSheetNum.text = sheetNum.ToString();

        // Example: 16 stamps show sheet 2, stamp 2 within that sheet and a total of 16.
        _textStatus.text =
              "取得状況"
            + "\nシート番号 : " + (sheetNum)
            + "\nスタンプ番号 : " + (stampNum % 7)
            + "\n累積スタンプ番号 : " + (stampNum)
            ;

        // Within this class, the DataManager total is written only by decide and reset, not here.
        DornelorNCMBManager.Instance.SaveTotalStampNumFunc();
    }

    void AllResetFunc()
    {
        SoundManager.Instance.PlayClickSeFunc();

        _inputFieldSheetNum.text = "0";
        _inputFieldStampNum.text = "0";


        // Clears the same 100 flags as decide and sets the total to zero; the status text is not
        // refreshed.
        for (int i = 0; i < 100; i++)
        {
            DataManager.Instance.SetDailyBonusCompleteSheetNumFunc(i, false);
        }

        DataManager.Instance.SetDailyBonusStampTotalNumFunc(0);
    }

    /// <summary>
    /// 入力フィールドからシート番号を返す
    /// </summary>
    int GetSheetNumFunc()
    {
        Debug.Log("_maxSheetNum : " + _maxSheetNum);
        StatusManager.NurieDataClass[][] dataClasses = StatusManager.NurieBySpecialGalleryDataArr;

        // Counts non-null entries across all gallery rows; the maximum sheet is that count minus
        // one, so 6 entries give 5 and none give -1.
        int maxSheetNum = 0;
        for (int i = 0; i < dataClasses.Length; i++)
        {
            for (int j = 0; j < dataClasses[i].Length; j++)
            {
                if (dataClasses[i][j] != null)
                {
                    maxSheetNum++;
                }
            }
        }

        _maxSheetNum = maxSheetNum - 1;
        _textMaxSheetNum.text = "最大シート数 : " + _maxSheetNum;

        // An empty field or one that is not a number counts as 0.
        int sheetNum;
        int.TryParse(_inputFieldSheetNum.text, out sheetNum);
        return sheetNum;
    }

    int GetStampNumFunc()
    {
        // An empty field or one that is not a number counts as 0.
        int stampNum;
        int.TryParse(_inputFieldStampNum.text, out stampNum);
        return stampNum;
    }


    private void OnDisable()
    {
        StopAllCoroutines();
    }
}
