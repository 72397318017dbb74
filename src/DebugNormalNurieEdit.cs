/*
 * Debug panel for the stored state of normal pictures. The number in the input field selects a
 * picture; its clear, unlock and colour-edit flags are shown and loaded into three toggles, and
 * the decide button writes the toggles back. Each time the panel is enabled, InitFunc waits for
 * StatusManager to finish initialising, then rebinds the buttons and shows the state. The bulk
 * buttons apply flags to every entry in StatusManager.NurieAllDataClassArr. Picture numbers come
 * from the digits of QId, and the unlock buttons and the decide button also send the unlock flag
 * to the server.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class DebugNormalNurieEdit : MonoBehaviour {
    [SerializeField]
    private InputField _inputFieldNurieNum;
    [SerializeField]
    private Text _textNurieStatus;
    [SerializeField]
    private Button _btnNextNurieNum;
    [SerializeField]
    private Button _btnBackNurieNum;
    [SerializeField]
    private Button _btnDeciedNurieNum;

    [SerializeField]
    private Button _btnNurieAllUnlock;

    [SerializeField]
    private Button _btnNurieAlllock;

    [SerializeField]
    private Button _btnNurieAllClear;

    [SerializeField]
    private Button _btnNurieAllNoClear;

    [SerializeField]
    private Button _btnNurieAllReset;

    [SerializeField]
    private Toggle _toggleIsClear;

    [SerializeField]
    private Toggle _toggleIsUnlock;

    [SerializeField]
    private Toggle _toggleIsColorEdit;

    /// <summary>
    /// True once InitFunc has bound the buttons in this enable cycle; OnDisable checks it.
    /// </summary>
    private bool _isInit;
    // Use this for initialization
    void Start() {
        // Starts at picture 1, the lowest number the back button can reach.
        this._inputFieldNurieNum.text = "1";
    }

    /// <summary>
    /// 通常ぬりえ一括解禁ボタン押した際のメソッド
    /// </summary>
    private void NormalNurieAllUnlockFunc() {
        SoundManager.Instance.PlayClickSeFunc();
        StatusManager.NurieDataClass[] allNurieDataClassArr =  StatusManager.NurieAllDataClassArr;
        for (int i = 0; i < allNurieDataClassArr.Length; i++) {
            // "id12" gives 12; a QId with other text would throw FormatException.
            int nurieNum = System.Convert.ToInt32(allNurieDataClassArr[i].QId.Replace("id", ""));
            DataManager.Instance.SetUnlockNurieNumFunc(nurieNum , true);
            // Each picture gets its own upload coroutine, hosted on the NCMB manager.
            DornelorNCMBManager.Instance.StartCoroutine(DornelorNCMBManager.Instance.SaveIsUnlockNurieToServerFunc(nurieNum , true));
        }
    }

    /// <summary>
    /// 通常ぬりえ一括ロックボタン押した際のメソッド
    /// </summary>
    private void NormalNurieAlllockFunc() {
        SoundManager.Instance.PlayClickSeFunc();
        foreach (var nurieDataClass in StatusManager.NurieAllDataClassArr) {
            int nurieNum = System.Convert.ToInt32(nurieDataClass.QId.Replace("id", ""));
            DataManager.Instance.SetUnlockNurieNumFunc(nurieNum , false);
            DornelorNCMBManager.Instance.StartCoroutine(DornelorNCMBManager.Instance.SaveIsUnlockNurieToServerFunc(nurieNum , false));
        }
    }

    /// <summary>
    /// 通常ぬりえ一括クリアボタン押した際のメソッド
    /// </summary>
    private void NormalNurieAllClearFunc() {
        SoundManager.Instance.PlayClickSeFunc();
        foreach (var nurieDataClass in StatusManager.NurieAllDataClassArr) {
            int nurieNum = System.Convert.ToInt32(nurieDataClass.QId.Replace("id", ""));
            // Clear flags are only stored locally here; nothing is sent to the server.
            DataManager.Instance.SetIsStageClearFunc(nurieNum , true);
        }
    }

    /// <summary>
    /// 通常ぬりえ一括クリア解除ボタン押した際のメソッド
    /// </summary>
    private void NormalNurieAllNoClearFunc() {
        SoundManager.Instance.PlayClickSeFunc();
        foreach (var nurieDataClass in StatusManager.NurieAllDataClassArr) {
            int nurieNum = System.Convert.ToInt32(nurieDataClass.QId.Replace("id", ""));
            DataManager.Instance.SetIsStageClearFunc(nurieNum , false);
        }
    }

    /// <summary>
    /// 通常ぬりえ一括リセットボタン押した際のメソッド
    /// </summary>
    private void NormalNurieAllResetFunc() {
        SoundManager.Instance.PlayClickSeFunc();
        foreach (var nurieDataClass in StatusManager.NurieAllDataClassArr) {
            int nurieNum = System.Convert.ToInt32(nurieDataClass.QId.Replace("id", ""));
            // Clears the unlock, clear and colour-edit flags locally; the reset upload is started
            // inside the loop, once per picture.
            DataManager.Instance.SetUnlockNurieNumFunc(nurieNum , false);
            DataManager.Instance.SetIsStageClearFunc(nurieNum , false);
            DataManager.Instance.SetUnLockColorEditByNurieNumFunc(nurieNum , false);
            DornelorNCMBManager.Instance.StartCoroutine(DornelorNCMBManager.Instance.SaveAllResetNurieDataToServerFunc());
        }
    }


    /// <summary>
    /// 決定ボタン押した際のメソッド
    /// </summary>
    private void NormalNurieDecideStateFunc() {
        SoundManager.Instance.PlayClickSeFunc();

        // The number is read from the input field, so whatever the field currently holds is the
        // picture written to.
        int nurieNum = this.GetNurieNumFunc();

        bool isClear = this._toggleIsClear.isOn;
        // Clear is stored only locally, while unlock is both stored and sent.
        DataManager.Instance.SetIsStageClearFunc(nurieNum , isClear);

        bool isUnlock = this._toggleIsUnlock.isOn;
        DataManager.Instance.SetUnlockNurieNumFunc(nurieNum, isUnlock);
        DornelorNCMBManager.Instance.StartCoroutine(DornelorNCMBManager.Instance.SaveIsUnlockNurieToServerFunc(nurieNum , isUnlock));

        var isEditColor = this._toggleIsColorEdit.isOn;

        // One toggle sets both the display flag and the colour-edit unlock flag; UpdateStateFunc
        // reads the display flag back into the toggle.
        DataManager.Instance.SetIsDspColorEditModeFunc(nurieNum , isEditColor);
        DataManager.Instance.SetUnLockColorEditByNurieNumFunc(nurieNum, isEditColor);
        Debug.Log("NormalNurieDecideStateFunc nurieNum , isEditColor : " + nurieNum + " , " +　isEditColor.ToString());

    }

    private void OnEnable() {
        // Reset so OnDisable knows whether binding has finished in this enable cycle.
        this._isInit = false;
        StartCoroutine(this.InitFunc());
    }

    private IEnumerator InitFunc() {
        Debug.Log("1 DebugNormalNurieEdit InitFunc");
        // Waits one frame, then polls each frame until StatusManager.IsInit is true.
        yield return null;

        while (!StatusManager.IsInit) {
            Debug.Log("StatusManager.IsInit : " + StatusManager.IsInit);
            yield return null;
        }

        Debug.Log("2 DebugNormalNurieEdit InitFunc");

        // Listeners are removed before being added because InitFunc runs on every enable;
        // otherwise each re-enable would add another handler and one click would act several
        // times.
        this._btnNextNurieNum.onClick.RemoveAllListeners();
        this._btnNextNurieNum.onClick.AddListener(() => {
            Debug.Log("_btnNextNurieNum.onClick");
            SoundManager.Instance.PlayClickSeFunc();
            int nurieNum = this.GetNurieNumFunc();
            // Steps first, then redisplays from the field, which keeps its old value if the step
            // was rejected.
            this.UpdateNurieNumFunc(nurieNum , true);
            this.UpdateStateFunc();
        });
        this._btnBackNurieNum.onClick.RemoveAllListeners();
        this._btnBackNurieNum.onClick.AddListener(() => {
            Debug.Log("_btnBackNurieNum.onClick");
            SoundManager.Instance.PlayClickSeFunc();
            int nurieNum = this.GetNurieNumFunc();
            this.UpdateNurieNumFunc(nurieNum , false);
            this.UpdateStateFunc();
        });

        this._btnNurieAllUnlock.onClick.RemoveAllListeners();
        this._btnNurieAllUnlock.onClick.AddListener(() => {
            this.NormalNurieAllUnlockFunc();
        });

        this._btnNurieAlllock.onClick.RemoveAllListeners();
        this._btnNurieAlllock.onClick.AddListener(() => {
            this.NormalNurieAlllockFunc();
        });

        this._btnNurieAllClear.onClick.RemoveAllListeners();
        this._btnNurieAllClear.onClick.AddListener(() => {
            this.NormalNurieAllClearFunc();
        });

        this._btnNurieAllNoClear.onClick.RemoveAllListeners();
        this._btnNurieAllNoClear.onClick.AddListener(() => {
            this.NormalNurieAllNoClearFunc();
        });


        this._btnNurieAllReset.onClick.RemoveAllListeners();
        this._btnNurieAllReset.onClick.AddListener(() => {
            this.NormalNurieAllResetFunc();
        });

        this._btnDeciedNurieNum.onClick.RemoveAllListeners();
        this._btnDeciedNurieNum.onClick.AddListener(() => {
            this.NormalNurieDecideStateFunc();
        });

        this.UpdateStateFunc();

        this._isInit = true;
    }
    /// <summary>
    /// 塗り絵番号更新するメソッド
    /// </summary>
    private void UpdateNurieNumFunc(int nurieNum , bool isNext) {
        Debug.Log("UpdateNurieNumFunc");

        // With "1" and back, the result is 0 and is rejected, so the field stays "1". Stepping
        // past the last number that has data finds no entry and also leaves the field unchanged.
        if (isNext) {
            nurieNum++;
        }

        else {
            nurieNum--;
        }

        if (nurieNum <= 0) {
            return;
        }

        StatusManager.NurieDataClass nurieDataClass = this.GetNurieStatusFunc(nurieNum);
        Debug.Log("nurieDataClass : " + nurieDataClass);

        if (nurieDataClass == null) {
            return;
        }

        this._inputFieldNurieNum.text = nurieNum.ToString();

    }
    private void UpdateStateFunc() {
        // Everything is read fresh from DataManager for the number in the field.
        int nurieNum = this.GetNurieNumFunc();
        StatusManager.NurieDataClass nurieDataClass = this.GetNurieStatusFunc(nurieNum);

        //クリアおｋ
        var isClear = DataManager.Instance.GetIsStageClearFunc(nurieNum);

        //解禁タイプおｋ
        string unlockTypeStr = "";
        if (nurieDataClass != null) {
            unlockTypeStr = this.GetNurieUnlockTypeFunc(nurieDataClass);
        }

        //解禁状態おｋ
        bool isUnlock = DataManager.Instance.GetUnlockNurieNumFunc(nurieNum);

        //色編集機能解禁状態おｋ
        bool isEditColor = DataManager.Instance.GetIsDspColorEditModeFunc(nurieNum);

        string infoGalleryTypeStr = "normal";
        // A number with no data (nurieDataClass null) matches no type and shows "normal".
        if (nurieDataClass?.QGalleryTypeNum == (int)StatusManager.GalleryNameEnum.Special) {
            infoGalleryTypeStr = "sp";
        }

        else if (nurieDataClass?.QGalleryTypeNum == (int)StatusManager.GalleryNameEnum.Premium) {
            infoGalleryTypeStr = "premium";
        }

        else if (nurieDataClass?.QGalleryTypeNum == (int)StatusManager.GalleryNameEnum.Collaboration) {
            infoGalleryTypeStr = "コラボ";
        }
        Debug.Log("nurieDataClass.QGalleryTypeNum : " + nurieDataClass?.QGalleryTypeNum);
        this._textNurieStatus.text = "塗り絵番号 : " + nurieNum
            +　"\nぬりえ種類 :  : " + infoGalleryTypeStr
            +　"\nクリア状態 : " + isClear
            + "\n解禁タイプ状態 : " + unlockTypeStr
            +　"\n解禁状態 : " + isUnlock
            +　"\n色編集解禁状態 : " + isEditColor;

        // Syncing the toggles here means the decide button starts from the stored values.
        this._toggleIsClear.isOn = isClear;
        this._toggleIsUnlock.isOn = isUnlock;
        this._toggleIsColorEdit.isOn = isEditColor;
    }

    /// <summary>
    /// Linear search comparing the digits of each QId with nurieNum; returns the first match, or
    /// null when none matches.
    /// </summary>
    private StatusManager.NurieDataClass GetNurieStatusFunc(int nurieNum) {

        foreach (var nurieDataClass in StatusManager.NurieAllDataClassArr) {
            if (System.Convert.ToInt32(nurieDataClass.QId.Replace("id" , "")) == nurieNum) {
                return nurieDataClass;
            }
        }

        return null;

    }

    /// <summary>
    /// QPrice -1 means video unlock, any value above 0 means ink unlock, and any other value, such
    /// as 0, means free.
    /// </summary>
    private string GetNurieUnlockTypeFunc(StatusManager.NurieDataClass nurieDataClass) {
        string dspStr = "無料";

        //動画で開放
        if (nurieDataClass.QPrice == -1) {
            return "動画解禁";
        }

        //インクで解放
        else if (nurieDataClass.QPrice > 0) {
            return "インク解禁";
        }

        return dspStr;

    }

    /// <summary>
    /// Convert.ToInt32 throws FormatException on empty or non-numeric text.
    /// </summary>
    private int GetNurieNumFunc() {
        return System.Convert.ToInt32(this._inputFieldNurieNum.text);
    }

    private void OnDisable() {
        // Coroutines are stopped only once init has finished; the next OnEnable starts InitFunc
        // again either way.
        if (this._isInit) {
            StopAllCoroutines();
        }
    }
}
